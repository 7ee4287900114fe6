// Stand-in for the Unity engine: GameObject (components, activity, tags, messages), with
// SendMessageOptions and PrimitiveType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Cylinder = 2,
        Cube = 3
    }

    public sealed class GameObject : Object
    {
        // The object's components in the order added; the Transform is the first.
        internal readonly List<Component> components = new List<Component>();
        private bool m_ActiveSelf = true;

        // Set on a root object by DontDestroyOnLoad.
        internal bool keptOnLoad;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.Register(this);
            transform = (Transform)Attach(typeof(Transform));
            PlayerLoop.ComponentAdded(transform);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        /// <summary>Activates or deactivates the object; its components get Awake (the first time), OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            PlayerLoop.RefreshTree(this);
        }

        // Sets the flag without any life-cycle call (Instantiate).
        internal void SetActiveSelfQuietly(bool value)
        {
            m_ActiveSelf = value;
        }

        /// <summary>Sets the active state of the object and of every object under it.</summary>
        [Obsolete("gameObject.SetActiveRecursively() is obsolete. Use GameObject.SetActive(), which is now inherited by children.")]
        public void SetActiveRecursively(bool state)
        {
            foreach (GameObject go in Subtree())
            {
                go.m_ActiveSelf = state;
            }
            PlayerLoop.RefreshTree(this);
        }

        // This object and every object under it, parents before children.
        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        private void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transform.children)
            {
                child.gameObject.AddSubtree(list);
            }
        }

        // ---- components ----

        // Creates a component of the given type on this object, without any life-cycle call.
        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            PlayerLoop.Register(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds a component (the ones named by [RequireComponent] first). Awake and OnEnable run at
        /// once on an active object, or after the scene is built while one is being built.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component c = Attach(type);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        // A UI object gets a RectTransform in place of its Transform, keeping its place in the hierarchy.
        private Component ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(transform))
            {
                return transform;
            }
            Transform old = transform;
            Transform replacement = (Transform)Activator.CreateInstance(type, true);
            replacement.m_GameObject = this;
            replacement.TakePlaceOf(old);
            components[0] = replacement;
            transform = replacement;
            PlayerLoop.Unregister(old);
            old.destroyed = true;
            PlayerLoop.Register(replacement);
            PlayerLoop.ComponentAdded(replacement);
            return replacement;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>The first T on this object or under it (depth first), on active objects unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        /// <summary>Every T on this object and under it (depth first), on active objects unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Subtree())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>The first T on this active object or on one of its parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        // ---- finding objects ----

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>The first active object with that tag.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        private static Material s_DefaultMaterial;

        /// <summary>
        /// An object named after the shape, with a MeshRenderer sharing the default material and a
        /// collider (a sphere for a Sphere, else a box).
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            if (s_DefaultMaterial == null)
            {
                s_DefaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            }
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>().sharedMaterial = s_DefaultMaterial;
            if (type == PrimitiveType.Sphere)
            {
                go.AddComponent<SphereCollider>();
            }
            else
            {
                go.AddComponent<BoxCollider>();
            }
            return go;
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// Calls the method of that name on every script of this object, at once. An inactive
        /// object takes no message; with RequireReceiver a message nobody takes is logged as an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool taken = Deliver(methodName, value);
            if (!taken && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (object " + name + ")");
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object value)
        {
            BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>SendMessage to this object and every active object under it.</summary>
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool taken = false;
            foreach (GameObject go in Subtree())
            {
                if (go.Deliver(methodName, value))
                {
                    taken = true;
                }
            }
            if (!taken && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (object " + name + ")");
            }
        }

        // Calls the method on every script of this object if it is active; true if one took it.
        private bool Deliver(string methodName, object value)
        {
            if (destroyed || !activeInHierarchy)
            {
                return false;
            }
            bool taken = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && ScriptMethods.SendTo(c, methodName, value))
                {
                    taken = true;
                }
            }
            return taken;
        }
    }
}
