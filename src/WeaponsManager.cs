/*
 * Owns the player's equipped weapon. Awake builds a WeaponsFactory, which makes every weapon
 * object up front, and then equips Default. Equipping parks and deactivates the previous weapon,
 * parents the new one to weaponAnchor at anchorOffset, and broadcasts aim-mode messages through
 * the player's hierarchy. The ammo properties read from whichever weapon component the current
 * type carries, and the bomb fires from its own counter without being equipped.
 */
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("Zero Gravity/Weapons/WeaponsManager")]
public class WeaponsManager : MonoBehaviour {

	public const int INFINITE_AMMO_AMOUNT = -100;

	public enum WeaponType {
		Default = 0,
		Powered,
		Laser,
		Bomb,
		/// <summary>
		/// Count is not a weapon; WeaponsFactory loops up to it to build one weapon for each
		/// earlier member.
		/// </summary>
		Count
	}

	public Transform weaponAnchor;
	public GameObject LaserPrefab;
	public GameObject FakeBulletPrefab;

	private GameObject currentWeapon;
	private WeaponType currentWeaponType;
	/// <summary>
	/// BindAndEnableCurrentWeapon uses this as a local position, and WeaponShootPoint turns the
	/// same local position into world space.
	/// </summary>
	private Vector3 anchorOffset = new Vector3(0.15f, 0.4f, 0.4f);
	private WeaponsFactory factory;
	private int bombShotsAvailable;
	
	public Vector3 WeaponShootPoint {
		get{
			// TransformPoint applies weaponAnchor's position, rotation and scale, so weaponAnchor
			// must be assigned before this is read.
			return weaponAnchor.TransformPoint(anchorOffset);
		}
	}

	public GameObject CurrentWeaponObject {
		get{
			return currentWeapon;
		}
	}
		
	public WeaponType CurrentWeaponType {
		get{
			return currentWeaponType;
		}
	}

	public float CurrentWeaponAmmo {
		get{
			return GetCurrentAmmo();
		}
	}
	
	public float CurrentWeaponMaxAmmo {
		get{
			return GetMaxAmmo();
		}
	}
	
	private void Awake () {
		// The factory is built here, so a Player-tagged object carrying a WeaponsManager must
		// already exist when Awake runs.
		factory = new WeaponsFactory();
		EquipWeapon(WeaponType.Default);
	}
	
	private void EquipWeapon(WeaponType type){
		DetachEquippedWeapon ();
		currentWeapon = factory.GetWeapon (type);
		currentWeaponType = type;

		BindAndEnableCurrentWeapon ();
		SetAimSystem (type);
	}
	
	private void DetachEquippedWeapon(){
		// On the first equip, called from Awake, no weapon is held yet.
		if (currentWeapon == null) {
			return;
		}
		UnbindAndDisableCurrentWeapon ();
	}

	private void BindAndEnableCurrentWeapon(){
		currentWeapon.transform.parent = weaponAnchor;
		currentWeapon.transform.localPosition = anchorOffset;
		// Activated before the broadcast, since Unity skips inactive objects when delivering
		// BroadcastMessage.
		currentWeapon.active = true;

		currentWeapon.BroadcastMessage ("OnWeaponEquipped", SendMessageOptions.DontRequireReceiver);
	}

	private void SetAimSystem(WeaponType type){
		// Only Laser switches to double-raycast aim. These broadcasts omit DontRequireReceiver, so
		// Unity logs an error if nothing in the player hierarchy handles them.
		switch (type) {
		case WeaponType.Default:
			gameObject.BroadcastMessage ("SwitchToSingleRaycastAim");
			break;
		case WeaponType.Powered:
			gameObject.BroadcastMessage ("SwitchToSingleRaycastAim");
			break;
		case WeaponType.Laser:
			gameObject.BroadcastMessage ("SwitchToDoubleRaycastAim");
			break;
		case WeaponType.Bomb:
			gameObject.BroadcastMessage ("SwitchToSingleRaycastAim");
			break;
		default:
			gameObject.BroadcastMessage ("SwitchToSingleRaycastAim");
			break;
		}
	}

	private void UnbindAndDisableCurrentWeapon(){
		// Broadcast first, while the weapon is still active and able to receive it.
		currentWeapon.BroadcastMessage ("OnWeaponUnequipped", SendMessageOptions.DontRequireReceiver);

		currentWeapon.transform.parent = null;
		currentWeapon.transform.position = new Vector3 (0, 0, -100);
		currentWeapon.active = false;
	}

	private float GetCurrentAmmo(){
		// Laser weapons carry ContinuousWeapon and all other types carry DiscreetWeapon, matching
		// what WeaponsFactory adds.
		switch (currentWeaponType) {
		case WeaponType.Laser:
			ContinuousWeapon laserWeapon = currentWeapon.GetComponent<ContinuousWeapon>();
			Asserts.Assert(laserWeapon != null, "WeaponsManager.GetCurrentAmmo() - Could not find ContinuousWeapon component on weapon of type: " + currentWeaponType.ToString());
			return laserWeapon.Ammo;

		case WeaponType.Default:
		case WeaponType.Powered:
		case WeaponType.Bomb:
		default:
			DiscreetWeapon discreetWeapon = currentWeapon.GetComponent<DiscreetWeapon>();
			Asserts.Assert(discreetWeapon != null, "WeaponsManager.GetCurrentAmmo() - Could not find DiscreetWeapon component on weapon of type: " + currentWeaponType.ToString());
			return discreetWeapon.Ammo;
		}
	}
	
	private float GetMaxAmmo(){
		switch (currentWeaponType) {
		case WeaponType.Laser:
			ContinuousWeapon laserWeapon = currentWeapon.GetComponent<ContinuousWeapon>();
			Asserts.Assert(laserWeapon != null, "WeaponsManager.GetMaxAmmo() - Could not find ContinuousWeapon component on weapon of type: " + currentWeaponType.ToString());
			return laserWeapon.MaxAmmo;
		
		case WeaponType.Default:
		case WeaponType.Powered:
		case WeaponType.Bomb:
		default:
			DiscreetWeapon discreetWeapon = currentWeapon.GetComponent<DiscreetWeapon>();
			Asserts.Assert(discreetWeapon != null, "WeaponsManager.GetMaxAmmo() - Could not find DiscreetWeapon component on weapon of type: " + currentWeaponType.ToString());
			return discreetWeapon.MaxAmmo;
		}
	}

	private void OnWeaponChanged (WeaponType type) {
		EquipWeapon(type);
	}

	private void OnBombCollected(){
		// Sets the count rather than adding to it, so collecting several bombs before firing still
		// allows only one shot.
		bombShotsAvailable = 1;
	}

	private void OnBombInputDown(){
		if(bombShotsAvailable > 0){
			bombShotsAvailable -= 1;
			// The bomb is reached through the factory rather than equipped, so the current weapon
			// stays in hand.
			factory.GetWeapon(WeaponType.Bomb).SendMessage("TriggerBombShot");
			// With at most one shot stored, this runs after every bomb that fires.
			if(bombShotsAvailable == 0)
				LevelRoot.Instance.BroadcastMessage("OnBombDropped");
		}
	}
}
