using UnityEngine;

/// <summary>
/// The pool of enemy bullets. A released bullet is parked back under this object and stays
/// active, so it still gets the level's messages.
/// </summary>
public class BulletManager : MonoBehaviour
{
    public static BulletManager Instance;

    void Awake()
    {
        Instance = this;
    }

    void ReleaseBullet(GameObject bullet)
    {
        bullet.transform.parent = transform;
        bullet.transform.localPosition = Vector3.zero;
    }
}
