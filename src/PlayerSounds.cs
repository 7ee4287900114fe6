using UnityEngine;

/// <summary>
/// Plays the player's sounds through SoundsManager, one source per sound type.
/// </summary>
public class PlayerSounds : MonoBehaviour
{
    public enum PlayerSoundType
    {
        PassBy,
        RocketStart
    };

    public AudioSource passBySource;
    public AudioSource rocketStartSource;

    void PlayPlayerSound(PlayerSoundType type)
    {
        switch (type)
        {
            case PlayerSoundType.PassBy:
                SoundsManager.Instance.PlaySource(passBySource);
                break;
            case PlayerSoundType.RocketStart:
                SoundsManager.Instance.PlaySource(rocketStartSource);
                break;
        }
    }
}
