// Stand-in for Unity's AudioSource and AudioClip. Nothing is heard: a source only keeps time
// while it plays, and one that does not loop stops when its clip's length has passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length { get; private set; }

        private AudioClip()
        {
        }

        /// <summary>A clip of lengthSamples samples per channel, played at frequency samples a second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = (float)lengthSamples / frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        /// <summary>When set, the source plays its clip as soon as it is enabled, as in Unity.</summary>
        public bool playOnAwake = true;

        public float minDistance = 1f;
        public float spatialBlend;

        // Seconds played of the clip.
        private float time;

        public bool isPlaying { get; private set; }

        // Found by name by the life cycle, as a script's OnEnable would be.
        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        /// <summary>Plays the clip from its start; without a clip nothing plays.</summary>
        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            time = 0f;
            isPlaying = false;
        }

        internal override void EngineStep(float dt)
        {
            if (!isPlaying || !enabled)
            {
                return;
            }
            time += dt;
            if (clip == null)
            {
                Stop();
            }
            else if (time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
