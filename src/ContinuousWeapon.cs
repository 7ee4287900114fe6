using UnityEngine;

/// <summary>
/// A weapon that fires a continuous beam (the laser); its ammo is seconds of firing.
/// </summary>
public class ContinuousWeapon : MonoBehaviour
{
    protected float ammo;
    protected float maxAmmo;
    protected float damagePerSecond;
    protected float shakeMagnitude;
    protected float shakeDuration;

    public float Ammo
    {
        get { return ammo; }
    }

    public float MaxAmmo
    {
        get { return maxAmmo; }
    }

    public void SetupWeapon(float _ammo, float _damagePerSecond, float _shakeMagnitude, float _shakeDuration)
    {
        ammo = _ammo;
        maxAmmo = _ammo;
        damagePerSecond = _damagePerSecond;
        shakeMagnitude = _shakeMagnitude;
        shakeDuration = _shakeDuration;
    }
}
