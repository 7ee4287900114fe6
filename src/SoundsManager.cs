using UnityEngine;

/// <summary>
/// Plays the game's sources according to the player's sound and music settings. The music source
/// is the last one passed to PlayMusicSource; musicClip is the clip it plays when music is
/// switched on again.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance;

    public AudioClip musicClip;

    protected bool soundsActive = true;
    protected bool musicActive = true;
    protected AudioSource musicSource;

    public bool SoundsActive
    {
        get { return soundsActive; }
        set { soundsActive = value; }
    }

    /// <summary>
    /// Switching music off stops the music source; switching it on again plays musicClip there.
    /// </summary>
    public bool MusicActive
    {
        get { return musicActive; }
        set
        {
            if (value == musicActive)
            {
                return;
            }

            musicActive = value;
            if (musicSource == null)
            {
                return;
            }

            if (musicActive)
            {
                musicSource.clip = musicClip;
                musicSource.Play();
            }
            else
            {
                musicSource.Stop();
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    public void PlaySource(AudioSource source)
    {
        if (soundsActive)
        {
            source.Play();
        }
    }

    public void PlayMusicSource(AudioSource source)
    {
        musicSource = source;
        if (musicActive)
        {
            source.Play();
        }
    }
}
