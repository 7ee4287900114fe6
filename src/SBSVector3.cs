using UnityEngine;

namespace SBS.Math
{
    /// <summary>
    /// Plain three-component vector used by the track code; converts explicitly to Unity's Vector3.
    /// </summary>
    public struct SBSVector3
    {
        public float x;
        public float y;
        public float z;

        public SBSVector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static explicit operator Vector3(SBSVector3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }
    }
}
