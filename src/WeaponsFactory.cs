/*
 * Builds one hidden GameObject for each WeaponsManager.WeaponType when it is constructed, and
 * GetWeapon hands out those same instances. The constructor first finds the Player's
 * WeaponsManager, because weapon setup reads its FakeBulletPrefab and LaserPrefab. Each weapon is
 * a small cube with no collider, carrying a DiscreetWeapon or ContinuousWeapon, parked at (0, 0,
 * -100) with its renderer off. Every weapon except the bomb is deactivated until equipped.
 */
using UnityEngine;
using System.Collections.Generic;
using DALTETEC.Core;

public class WeaponsFactory{

	public static bool isUsingFakeLaser = false;

	/// <summary>
	/// Filled once by SetupWeapons with one entry per weapon type. GetWeapon returns these objects
	/// themselves, so equipping a type twice reuses the same GameObject.
	/// </summary>
	private Dictionary<WeaponsManager.WeaponType, GameObject> weapons;
	private WeaponsRepository weaponsRepository;
	private WeaponsManager weaponsManager;
	private GameObject player;

	public WeaponsFactory(){
		// Must run before SetupWeapons, which dereferences weaponsManager to get its prefabs.
		FindWeaponsManager();
		SetupWeapons();
	}
	
	private void FindWeaponsManager(){
		// Takes whichever object has the Player tag. The asserts below check that it exists and
		// carries a WeaponsManager.
		player = GameObject.FindGameObjectWithTag("Player");
		Asserts.Assert(player != null, "WeaponsFactory - Could not find GameObject with tag \"Player\".");
		
		weaponsManager = player.GetComponent<WeaponsManager>();
		Asserts.Assert(weaponsManager != null, "WeaponsFactory - Could not find WeaponsManager component in Player GameObject.");
	}
	
	private void SetupWeapons(){
		weapons = new Dictionary<WeaponsManager.WeaponType, GameObject>();
		
		// Count is the enum's last member, so the loop covers 0 to 3: Default, Powered, Laser and
		// Bomb. That builds four weapons, with no entry for Count itself.
		for(int i = 0; i < (int) WeaponsManager.WeaponType.Count; ++i){
			WeaponsManager.WeaponType currentWeapon = (WeaponsManager.WeaponType) i;
			weapons.Add(currentWeapon, CreateNewWeapon(currentWeapon));
		}
	}
		
	private GameObject CreateNewWeapon(WeaponsManager.WeaponType type){
		GameObject newWeapon = GameObject.CreatePrimitive(PrimitiveType.Cube);
		MonoBehaviour.Destroy(newWeapon.GetComponent<Collider>());
		
		newWeapon.transform.position = new Vector3(0, 0, -100);
		newWeapon.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

		MonoBehaviour.DestroyImmediate( newWeapon.GetComponent<Collider>());

		switch(type){
			case WeaponsManager.WeaponType.Bomb:
				const int BOMB_DAMAGE = 10000;

				newWeapon.GetComponent<Renderer>().material.color = Color.yellow;
				
				BombTrigger bTrigger = newWeapon.AddComponent<BombTrigger>();
				bTrigger.bombDamage = BOMB_DAMAGE;

				DiscreetWeapon bWeapon = newWeapon.AddComponent<DiscreetWeapon>();
				bWeapon.SetupWeapon(1, 1.0f, 0.5f, BOMB_DAMAGE, false, true, 0.5f, 0.2f);
				break;

			case WeaponsManager.WeaponType.Powered:
				newWeapon.GetComponent<Renderer>().material.color = Color.green;

				DiscreetWeapon pWeapon = newWeapon.AddComponent<DiscreetWeapon>();
				pWeapon.SetupWeapon(60, 20.0f, 0.025f, 15, true, false, 0.2f, 0.1f);
				pWeapon.SetupFakeBullet(weaponsManager.FakeBulletPrefab);
				break;

			case WeaponsManager.WeaponType.Laser:
				newWeapon.GetComponent<Renderer>().material.color = Color.magenta;

				ContinuousWeapon lWeapon = newWeapon.AddComponent<ContinuousWeapon>();
				lWeapon.SetupWeapon(35.0f, 150.0f, 0.1f, 0.1f);

				InstantiateLaser(newWeapon);

				break;

			case WeaponsManager.WeaponType.Default:
			default:
				newWeapon.GetComponent<Renderer>().material.color = Color.cyan;

				DiscreetWeapon dWeapon = newWeapon.AddComponent<DiscreetWeapon>();
				dWeapon.SetupWeapon(WeaponsManager.INFINITE_AMMO_AMOUNT, 6.0f, 0.08f, 10, true, false, 0.05f, 0.1f);
				dWeapon.SetupFakeBullet(weaponsManager.FakeBulletPrefab);
				break;
		}
		
		// Nothing here turns the renderer back on, so the cube only carries the weapon components.
		newWeapon.GetComponent<Renderer>().enabled = false;
		newWeapon.name = "Weapon " + type.ToString();

		// The bomb stays active because WeaponsManager sends TriggerBombShot to it without
		// equipping it, and Unity does not deliver SendMessage to inactive objects.
		if (type != WeaponsManager.WeaponType.Bomb) {
			newWeapon.active = false;
		}

		return newWeapon;
	}
	private void InstantiateLaser(GameObject newWeapon){
		GameObject instantiatedLaser;
		instantiatedLaser = GameObject.Instantiate(weaponsManager.LaserPrefab) as GameObject;
		
		instantiatedLaser.transform.position = newWeapon.transform.position;
		instantiatedLaser.transform.parent = newWeapon.transform;
		// localPosition is relative to the weapon cube, whose scale is 0.1. With no rotation, this
		// puts the laser at (-0.04, -0.05, 0.075) from the cube's origin in world units.
		instantiatedLaser.transform.localPosition = new Vector3(-0.4f, -0.5f, 0.75f);
		instantiatedLaser.transform.localRotation = Quaternion.identity;
		
		instantiatedLaser.AddComponent<Laser>();
	}

	private void InstantiateFakeLaser(GameObject newWeapon){
		// Sets the static flag, then builds the beam from a cylinder primitive under an empty
		// anchor instead of LaserPrefab. The anchor's scale is set after the cylinder is parented,
		// so it narrows the cylinder along x and y.
		isUsingFakeLaser = true;

		GameObject laserAnchor = new GameObject();
		laserAnchor.transform.position = newWeapon.transform.position;
		laserAnchor.transform.parent = newWeapon.transform;
		
		GameObject instantiatedLaser;
		instantiatedLaser = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
		instantiatedLaser.GetComponent<Renderer>().material.color = Color.green;
		instantiatedLaser.transform.position = laserAnchor.transform.position + new Vector3(0, 0, 0.5f);
		instantiatedLaser.transform.parent = laserAnchor.transform;
		instantiatedLaser.transform.localRotation = Quaternion.identity;

		MonoBehaviour.DestroyImmediate(instantiatedLaser.GetComponent<Collider>());

		laserAnchor.transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);

		laserAnchor.AddComponent<Laser>();
	}
	
	public GameObject GetWeapon(WeaponsManager.WeaponType type){
		// Every type below Count is filled in the constructor, so this only fails for values
		// outside that range.
		Asserts.Assert(weapons.ContainsKey(type), "ZG_WeaponsFactory.GetWeapon(" + type.ToString() + ") - No weapon is available for the requested type.");
		return weapons[type];
	}
}
