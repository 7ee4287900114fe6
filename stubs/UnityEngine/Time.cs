// Stand-in for the Unity engine: Time, set by PlayerLoop.Step each frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds the current frame covers.</summary>
        public static float deltaTime { get; internal set; }

        /// <summary>Seconds since the start, at the beginning of this frame.</summary>
        public static float time { get; internal set; }

        /// <summary>Frames stepped so far.</summary>
        public static int frameCount { get; internal set; }
    }
}
