using UnityEngine;

/// <summary>
/// The player's energy, from maxHealth down; the interface reads it for the reward's energy left.
/// </summary>
public class HealthManager : MonoBehaviour
{
    public float maxHealth = 100.0f;

    protected float healthValue;
    protected bool isFakeBarMoving;

    public float HealthValue
    {
        get { return healthValue; }
    }

    /// <summary>
    /// True while the interface's trailing energy bar still moves after a change.
    /// </summary>
    public bool IsFakeBarMoving
    {
        get { return isFakeBarMoving; }
    }

    void Awake()
    {
        healthValue = maxHealth;
    }

    /// <summary>
    /// The level's gameplay starts: the interface takes the player's energy for the reward.
    /// </summary>
    void OnStartGameplay()
    {
        GameObject.FindGameObjectWithTag("Interface").SendMessage("OnSyncFakeToHealth");
    }
}
