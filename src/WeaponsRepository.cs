/*
 * Holds two prefab references set in the Inspector.
 */
using UnityEngine;

[AddComponentMenu("Zero Gravity/Weapons/WeaponsRepository")]
public class WeaponsRepository : MonoBehaviour {

	public GameObject BombPrefab;
	public GameObject EnemyBullet;
}
