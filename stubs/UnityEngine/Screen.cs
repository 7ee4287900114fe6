// Stand-in for the Unity engine: Screen. The host may set the size (1280 x 720 by default).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        public static bool showCursor { get; set; } = true;
    }
}
