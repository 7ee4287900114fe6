using UnityEngine;

/// <summary>
/// The root of a level. It takes the managers' root (the parent of the GameManagers object)
/// under itself, so that its broadcasts reach the interface and the managers while the level runs.
/// </summary>
public class LevelRoot : MonoBehaviour
{
    public static LevelRoot Instance;

    void Awake()
    {
        Instance = this;
        GameObject.FindGameObjectWithTag("GameManagers").transform.parent.parent = transform;
    }
}
