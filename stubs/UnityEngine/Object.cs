// Stand-in for the Unity engine: UnityEngine.Object, the base of everything the engine owns.
// A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";

        // Set when the engine has destroyed the object.
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys a GameObject (with its children) or a component at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject || obj is Component)
            {
                PlayerLoop.QueueDestroy(obj);
            }
        }

        /// <summary>Destroys a GameObject (with its children) or a component at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                PlayerLoop.DestroyGameObject(go);
            }
            else if (obj is Component c)
            {
                PlayerLoop.DestroyComponent(c);
            }
        }

        /// <summary>Keeps the object's root, with everything under it, when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (target is Component c)
            {
                go = c.gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        /// <summary>The first component of type T on an active object.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>Components of type T on active, not destroyed objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in PlayerLoop.AllComponents())
            {
                if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>
        /// Copies a GameObject with its children and components (fields copied; references to
        /// objects inside the copied hierarchy point to the copies). A component copies its whole
        /// object and returns the copy's component. Other objects are copied member by member.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
            {
                return Cloner.Clone(go, null);
            }
            if (original is Component c)
            {
                return Cloner.Clone(c.gameObject, c);
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}

namespace UnityEngine
{
    /// <summary>The copying behind Instantiate.</summary>
    internal static class Cloner
    {
        internal static Object Clone(GameObject original, Component wanted)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> originals = new List<Component>();
            GameObject root = CopyTree(original, null, map, originals);
            root.name = original.name + "(Clone)";
            root.transform.position = original.transform.position;
            root.transform.rotation = original.transform.rotation;
            foreach (Component c in originals)
            {
                CopyFields(c, (Component)map[c], map);
                ((Component)map[c]).AfterClone();
            }
            foreach (Component c in originals)
            {
                PlayerLoop.ComponentAdded((Component)map[c]);
            }
            return wanted == null ? root : map[wanted];
        }

        // Copies the objects and creates their components, fields not yet copied.
        private static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<Component> originals)
        {
            GameObject go = new GameObject(from.name);
            go.tag = from.tag;
            go.layer = from.layer;
            go.SetActiveSelfQuietly(from.activeSelf);
            map[from] = go;
            foreach (Component c in from.components)
            {
                if (c is Transform t)
                {
                    go.AddComponent(t.GetType());
                    go.transform.CopyPlacement(t);
                    if (parent != null)
                    {
                        go.transform.AttachCopyTo(parent);
                    }
                    map[t] = go.transform;
                }
                else
                {
                    map[c] = go.Attach(c.GetType());
                    originals.Add(c);
                }
            }
            foreach (Transform child in from.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map, originals);
            }
            return go;
        }

        // Copies every field declared below Component (Behaviour's enabled flag included).
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        // A reference into the copied hierarchy becomes a reference to the copy; arrays and lists
        // of engine objects are copied the same way; any other value is kept.
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value?.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
