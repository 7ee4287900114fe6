using UnityEngine;

/// <summary>
/// The side missions, one a level, and what the session has done toward them.
/// </summary>
public class ZG_Achievements : MonoBehaviour
{
    public enum AchievementType
    {
        AllDrones,
        AllTurrets,
        AllBonuses,
        NoFire,
        AllKamikaze,
        NoEnergyPack,
        NoCollision
    }

    protected bool playerHealthLow = false;

    /// <summary>
    /// Whether the player's health went low in this session.
    /// </summary>
    public bool PlayerHealthLow { get { return playerHealthLow; } }

    void NewSession()
    {
        playerHealthLow = false;
    }

    void OnPlayerHealthLow()
    {
        playerHealthLow = true;
    }
}
