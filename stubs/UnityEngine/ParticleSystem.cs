// Stand-in for Unity's ParticleSystem: it only knows whether it is playing, and its start speed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>Speed of newly emitted particles.</summary>
        public float startSpeed = 5f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
