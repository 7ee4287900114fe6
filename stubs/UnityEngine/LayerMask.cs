// Stand-in for the Unity engine: LayerMask, with the project's named layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>"Default" 0, "Ignore Raycast" 2, "Enemy" 8; -1 for any other name.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "Ignore Raycast": return 2;
                case "Enemy": return 8;
                default: return -1;
            }
        }
    }
}
