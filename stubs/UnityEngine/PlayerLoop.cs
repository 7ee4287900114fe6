// Stand-in for the Unity engine: the player loop. The host calls Build to make a scene, Step to
// run one frame and Reset between tests. It also keeps the live objects and components, the life
// cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invokes
// and the objects waiting to be destroyed at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Component> s_Components = new List<Component>();
        private static List<Component> s_Pending = new List<Component>();
        private static int s_BuildDepth;
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<Routine> s_Routines = new List<Routine>();
        private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        private static double s_Time;

        // ---- host API ----

        /// <summary>Runs one whole frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            s_Time += deltaTime;
            Time.time = (float)s_Time;
            Time.frameCount++;

            SceneManager.RunPendingLoads();

            Component[] frame = s_Components.ToArray();
            foreach (Component c in frame)
            {
                if (c.running && !c.started && !c.destroyed)
                {
                    c.started = true;
                    ScriptMethods.Call(c, "Start");
                }
            }
            // No FixedUpdate is called at any point of this frame, unlike Unity, which runs
            // FixedUpdate during its physics steps before Update.
            foreach (Component c in frame)
            {
                if (c.running && c.started && !c.destroyed)
                {
                    ScriptMethods.Call(c, "Update");
                }
            }
            ResumeCoroutines(false);
            RunDueInvokes();
            foreach (Component c in frame)
            {
                if (c.running && c.started && !c.destroyed)
                {
                    ScriptMethods.Call(c, "LateUpdate");
                }
            }
            foreach (Component c in s_Components.ToArray())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    c.EngineStep(deltaTime);
                }
            }
            // Trigger enters are sent here, after LateUpdate and the engine steps, whereas Unity
            // sends OnTriggerEnter during its physics step, before Update.
            Physics.StepTriggers();
            Renderer.StepVisibility();
            ResumeCoroutines(true);
            // Queued destroys run after the end-of-frame coroutines here. Unity carries them out
            // after the Update loop and before rendering, so in Unity they are done before
            // WaitForEndOfFrame resumes.
            RunDestroyQueue();
            Input.ClearFrame();
        }

        /// <summary>
        /// Runs build with Awake and OnEnable held back; when it returns they run for every
        /// component created inside, in the order added (Awake then OnEnable for each).
        /// </summary>
        public static void Build(Action build)
        {
            s_BuildDepth++;
            try
            {
                build();
            }
            finally
            {
                s_BuildDepth--;
                if (s_BuildDepth == 0)
                {
                    List<Component> pending = s_Pending;
                    s_Pending = new List<Component>();
                    foreach (Component c in pending)
                    {
                        c.pending = false;
                        Refresh(c);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys every object at once and clears coroutines, Invokes, pending loads, time and
        /// input (registered scenes stay).
        /// </summary>
        public static void Reset()
        {
            s_BuildDepth = 0;
            s_Pending.Clear();
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            foreach (GameObject go in s_Objects)
            {
                go.destroyed = true;
            }
            foreach (Component c in s_Components)
            {
                c.destroyed = true;
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_DestroyQueue.Clear();
            s_Routines.Clear();
            s_Invokes.Clear();
            SceneManager.ClearPendingLoads();
            Application.loadedLevelName = "";
            s_Time = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Input.Reset();
        }

        // ---- live objects ----

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static void Register(Component c)
        {
            s_Components.Add(c);
        }

        internal static void Unregister(Component c)
        {
            s_Components.Remove(c);
        }

        internal static GameObject[] AllObjects()
        {
            return s_Objects.ToArray();
        }

        internal static Component[] AllComponents()
        {
            return s_Components.ToArray();
        }

        // ---- life cycle ----

        // A component was just added: its Awake and OnEnable run now, or after the scene is built.
        internal static void ComponentAdded(Component c)
        {
            if (s_BuildDepth > 0)
            {
                c.pending = true;
                s_Pending.Add(c);
            }
            else
            {
                Refresh(c);
            }
        }

        // Brings a component's life cycle in line with its object's activity and its enabled flag.
        internal static void Refresh(Component c)
        {
            if (c.pending || c.destroyed)
            {
                return;
            }
            if (c.gameObject.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                ScriptMethods.Call(c, "Awake");
            }
            bool active = !c.destroyed && c.gameObject.activeInHierarchy;
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (active && enabled && c.awoken && !c.running)
            {
                c.running = true;
                ScriptMethods.Call(c, "OnEnable");
            }
            else if (!(active && enabled) && c.running)
            {
                c.running = false;
                ScriptMethods.Call(c, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(c);
            }
        }

        internal static void RefreshTree(GameObject root)
        {
            foreach (GameObject go in root.Subtree())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Refresh(c);
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        private static void RunDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    if (obj is GameObject go)
                    {
                        DestroyGameObject(go);
                    }
                    else
                    {
                        DestroyComponent((Component)obj);
                    }
                }
            }
        }

        /// <summary>Destroys the object and everything under it: OnDisable, then OnDestroy, then gone.</summary>
        internal static void DestroyGameObject(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }
            List<GameObject> tree = root.Subtree();
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.running)
                    {
                        c.running = false;
                        ScriptMethods.Call(c, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.awoken)
                    {
                        ScriptMethods.Call(c, "OnDestroy");
                    }
                }
            }
            if (root.transform.parent != null)
            {
                root.transform.parent.children.Remove(root.transform);
            }
            foreach (GameObject go in tree)
            {
                go.destroyed = true;
                s_Objects.Remove(go);
                foreach (Component c in go.components)
                {
                    Forget(c);
                }
            }
        }

        /// <summary>Removes one component from its object: OnDisable, OnDestroy, gone.</summary>
        internal static void DestroyComponent(Component c)
        {
            // Destroying a Transform is silently ignored in this stub. Unity refuses it and logs
            // an error saying to destroy the game object instead.
            if (c.destroyed || c is Transform)
            {
                return;
            }
            if (c.running)
            {
                c.running = false;
                ScriptMethods.Call(c, "OnDisable");
            }
            if (c.awoken)
            {
                ScriptMethods.Call(c, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            s_Components.Remove(c);
            StopCoroutines(c);
            CancelInvokes(c, null);
        }

        // ---- coroutines ----

        private enum Wait
        {
            NextFrame,
            EndOfFrame,
            Coroutine
        }

        private sealed class Routine
        {
            public Component owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public readonly Coroutine handle = new Coroutine();
            public Wait wait;
            public int readyFrame;
            public Coroutine waitFor;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            s_Routines.Add(r);
            Advance(r);
            return r.handle;
        }

        // Runs the routine up to its next yield, or to its end.
        private static void Advance(Routine r)
        {
            while (true)
            {
                if (r.stack.Count == 0)
                {
                    Finish(r);
                    return;
                }
                IEnumerator top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(r);
                    return;
                }
                if (r.handle.done)
                {
                    return; // stopped while it ran
                }
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other)
                {
                    if (other.done)
                    {
                        continue;
                    }
                    r.wait = Wait.Coroutine;
                    r.waitFor = other;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    r.wait = Wait.EndOfFrame;
                    return;
                }
                // Any other yielded value, a WaitForSeconds included, resumes the coroutine after
                // the next frame's Update in this stub, whereas Unity's WaitForSeconds waits for
                // its delay in seconds.
                r.wait = Wait.NextFrame;
                r.readyFrame = Time.frameCount + 1;
                return;
            }
        }

        private static void Finish(Routine r)
        {
            r.handle.done = true;
            s_Routines.Remove(r);
        }

        // Resumes the coroutines waiting for this point of the frame: after Update (null, or a
        // finished coroutine) or at the end of the frame.
        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.handle.done)
                {
                    continue;
                }
                bool ready = endOfFrame
                    ? r.wait == Wait.EndOfFrame
                    : (r.wait == Wait.NextFrame && r.readyFrame <= Time.frameCount) || (r.wait == Wait.Coroutine && r.waitFor.done);
                if (ready)
                {
                    Advance(r);
                }
            }
        }

        private static void StopCoroutines(Component owner)
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.owner == (object)owner)
                {
                    Finish(r);
                }
            }
        }

        // ---- Invoke ----

        private sealed class InvokeCall
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            s_Invokes.Add(new InvokeCall { owner = owner, methodName = methodName, time = Time.time + delay });
        }

        // Cancels the owner's Invokes of that method, or all of them for null.
        internal static void CancelInvokes(Component owner, string methodName)
        {
            s_Invokes.RemoveAll(call => call.owner == (object)owner && (methodName == null || call.methodName == methodName));
        }

        private static void RunDueInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (call.time <= Time.time && s_Invokes.Remove(call) && !call.owner.destroyed)
                {
                    if (!ScriptMethods.Call(call.owner, call.methodName))
                    {
                        Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
                    }
                }
            }
        }
    }
}
