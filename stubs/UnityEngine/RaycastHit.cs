// Stand-in for Unity's RaycastHit: what Physics.Raycast and Physics.SphereCast hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        /// <summary>The point where the ray (or swept sphere) touches the collider.</summary>
        public Vector3 point { get; internal set; }

        /// <summary>How far along the ray the hit is.</summary>
        public float distance { get; internal set; }

        public Collider collider { get; internal set; }
    }
}
