// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and
// scale) and RectTransform (a UI element's anchored position and size).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // The scale in the world, rotations left aside.
        private Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>Setting the parent keeps the world position, rotation and scale, as SetParent(p) does.</summary>
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            PlayerLoop.RefreshTree(gameObject);
        }

        public Transform root
        {
            get { return m_Parent == null ? this : m_Parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>The child of that name, or a descendant for a path such as "a/b"; null when none.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>Turns the forward axis towards the point, the up axis towards worldUp.</summary>
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }

        /// <summary>A point from this transform's local space to world space.</summary>
        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        /// <summary>A point from world space to this transform's local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 local = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            Vector3 p = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return new Vector3(p.x / m_LocalScale.x, p.y / m_LocalScale.y, p.z / m_LocalScale.z);
        }

        // Copies the local placement, without the hierarchy (Instantiate).
        internal virtual void CopyPlacement(Transform from)
        {
            m_LocalPosition = from.m_LocalPosition;
            m_LocalRotation = from.m_LocalRotation;
            m_LocalScale = from.m_LocalScale;
        }

        // Puts a copy under its parent without changing its local placement (Instantiate).
        internal void AttachCopyTo(Transform parent)
        {
            m_Parent = parent;
            parent.children.Add(this);
        }

        // Takes the place of another transform of the same object: placement, parent and children.
        internal void TakePlaceOf(Transform old)
        {
            CopyPlacement(old);
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (Transform child in children)
            {
                child.m_Parent = this;
            }
            old.children.Clear();
            old.m_Parent = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; }

        internal override void CopyPlacement(Transform from)
        {
            base.CopyPlacement(from);
            if (from is RectTransform rect)
            {
                anchoredPosition = rect.anchoredPosition;
                sizeDelta = rect.sizeDelta;
            }
        }
    }
}
