using UnityEngine;

/// <summary>
/// A weapon that fires single shots from a count of ammo. WeaponsManager.INFINITE_AMMO_AMOUNT
/// (negative) stands for unlimited ammo.
/// </summary>
public class DiscreetWeapon : MonoBehaviour
{
    protected int ammo;
    protected int maxAmmo;
    protected float fireRate;                           // Shots per second
    protected float shotTime;                           // How long one shot lasts
    protected float damage;
    protected bool autoFire;                            // Keeps firing while the input is held
    protected bool areaDamage;                          // Hits every enemy (the bomb)
    protected float shakeMagnitude;
    protected float shakeDuration;
    protected GameObject fakeBulletPrefab;              // The bullet's look

    public int Ammo
    {
        get { return ammo; }
    }

    public int MaxAmmo
    {
        get { return maxAmmo; }
    }

    public void SetupWeapon(int _ammo, float _fireRate, float _shotTime, float _damage, bool _autoFire, bool _areaDamage, float _shakeMagnitude, float _shakeDuration)
    {
        ammo = _ammo;
        maxAmmo = _ammo;
        fireRate = _fireRate;
        shotTime = _shotTime;
        damage = _damage;
        autoFire = _autoFire;
        areaDamage = _areaDamage;
        shakeMagnitude = _shakeMagnitude;
        shakeDuration = _shakeDuration;
    }

    public void SetupFakeBullet(GameObject _fakeBulletPrefab)
    {
        fakeBulletPrefab = _fakeBulletPrefab;
    }
}
