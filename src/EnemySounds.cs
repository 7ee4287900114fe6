using UnityEngine;

/// <summary>
/// An enemy's own sounds, played through SoundsManager.
/// </summary>
public class EnemySounds : MonoBehaviour
{
    public AudioSource kamikazeSource;

    /// <summary>
    /// Sent by a kamikaze Enemy at each tick of its dive.
    /// </summary>
    void PlayEnemyKamikaze()
    {
        SoundsManager.Instance.PlaySource(kamikazeSource);
    }
}
