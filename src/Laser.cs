using UnityEngine;

/// <summary>
/// Marks the beam object of the laser weapon (added by WeaponsFactory).
/// </summary>
public class Laser : MonoBehaviour
{
}
