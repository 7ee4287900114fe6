using UnityEngine;

/// <summary>
/// Gives the level's track to the scripts that move along it.
/// </summary>
public class RacingManager : MonoBehaviour
{
    public static RacingManager Instance;

    public Track track;

    void Awake()
    {
        Instance = this;
    }
}
