using UnityEngine;

/// <summary>
/// A bonus to collect in the level; ZG_SoundsManager plays a sound by its type.
/// </summary>
public class Bonus : MonoBehaviour
{
    public enum BonusTypes
    {
        money,
        laser,
        machineGun,
        bomb,
        energy
    };
}
