// Stand-in for Unity's Camera: a perspective camera that maps between screen pixels and the world.
// Screen points are in pixels from the bottom-left corner of Screen.width x Screen.height; their z
// is the distance in front of the camera.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.gameObject.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        // Half the height of the view at distance 1 in front of the camera.
        private float HalfHeightAtOne
        {
            get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
        }

        // The screen point as a point in the camera's own space (x right, y up, z forward), at
        // the distance given.
        private Vector3 ScreenToCameraSpace(Vector3 screenPoint, float distance)
        {
            float h = HalfHeightAtOne;
            float nx = screenPoint.x / Screen.width * 2f - 1f;
            float ny = screenPoint.y / Screen.height * 2f - 1f;
            return new Vector3(nx * h * aspect * distance, ny * h * distance, distance);
        }

        /// <summary>The ray from the near plane through the screen point (its z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 onNearPlane = transform.position + transform.rotation * ScreenToCameraSpace(position, nearClipPlane);
            return new Ray(onNearPlane, onNearPlane - transform.position);
        }

        /// <summary>The world point at the screen point, position.z units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToCameraSpace(position, position.z);
        }

        /// <summary>The screen point of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeightAtOne;
            float nx = local.x / (local.z * h * aspect);
            float ny = local.y / (local.z * h);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }

        /// <summary>True when the world point lies inside the camera's view frustum.</summary>
        internal bool IsInView(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (local.z < nearClipPlane || local.z > farClipPlane)
            {
                return false;
            }
            float halfHeight = HalfHeightAtOne * local.z;
            return Math.Abs(local.y) <= halfHeight && Math.Abs(local.x) <= halfHeight * aspect;
        }
    }
}
