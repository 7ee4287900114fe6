// Stand-in for the Unity engine: Component, the base of everything attached to a GameObject,
// and the lookup of script methods by name (life-cycle methods and messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        // Life-cycle state, kept by PlayerLoop.
        internal bool pending;   // created while a scene is being built: Awake and OnEnable wait
        internal bool awoken;    // Awake has run
        internal bool running;   // OnEnable has run and OnDisable has not since
        internal bool started;   // Start has run

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            m_GameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            m_GameObject.SendMessage(methodName, value);
        }

        public void BroadcastMessage(string methodName)
        {
            m_GameObject.BroadcastMessage(methodName);
        }

        public void BroadcastMessage(string methodName, object value)
        {
            m_GameObject.BroadcastMessage(methodName, value);
        }

        /// <summary>The engine's own per-frame work (Animation, AudioSource); runs after LateUpdate on active objects.</summary>
        internal virtual void EngineStep(float deltaTime)
        {
        }

        /// <summary>
        /// Called on a copy made by Instantiate once its fields are copied (shallow; references into
        /// the copied hierarchy remapped), before its Awake: an engine component copies here the
        /// state it must not share with the original.
        /// </summary>
        internal virtual void AfterClone()
        {
        }
    }

    /// <summary>
    /// Finds a script's methods by name, as Unity does: declared on the component's class or a base
    /// class, any access level, with no parameter or one. Exceptions thrown by them are logged as
    /// errors, not passed on.
    /// </summary>
    internal static class ScriptMethods
    {
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();

        // The stand-in's own base classes hold no script methods.
        private static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
        }

        // Methods of that name with at most one parameter, the most derived class first.
        private static MethodInfo[] Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out MethodInfo[] found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            s_Cache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a life-cycle method (no parameter) if the component has one.</summary>
        internal static bool Call(Component c, string name)
        {
            foreach (MethodInfo m in Find(c.GetType(), name))
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(c, m, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Delivers a message: a method taking the value, or one without a parameter (which also
        /// takes a message carrying a value). A message without a value reaches a method with one
        /// parameter of a reference type as null. True if the component took it.
        /// </summary>
        internal static bool SendTo(Component c, string name, object value)
        {
            MethodInfo[] methods = Find(c.GetType(), name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] p = m.GetParameters();
                if (p.Length == 1 && value != null && p[0].ParameterType.IsInstanceOfType(value))
                {
                    Invoke(c, m, new[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(c, m, null);
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] p = m.GetParameters();
                if (p.Length == 1 && value == null && !p[0].ParameterType.IsValueType)
                {
                    Invoke(c, m, new object[] { null });
                    return true;
                }
            }
            return false;
        }

        private static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
