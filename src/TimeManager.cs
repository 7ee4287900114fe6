using UnityEngine;

/// <summary>
/// Owns the game's master clock and advances it with Unity's frame time.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public static TimeManager Instance;

    protected TimeSource masterSource = new TimeSource();

    public TimeSource MasterSource { get { return masterSource; } }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        masterSource.Advance(Time.deltaTime);
    }
}
