// Stand-in for the Unity engine: scene loading. SceneManager holds the host's scene builders;
// Application (loadedLevelName, LoadLevelAsync, the log event) and AsyncOperation.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();

        /// <summary>Registers the code that builds the scene of that name.</summary>
        public static void Register(string name, Action build)
        {
            s_Builders[name] = build;
        }

        /// <summary>
        /// Loads the scene at once: destroys every root object not kept with DontDestroyOnLoad,
        /// sets Application.loadedLevelName and runs the scene's builder through PlayerLoop.Build.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!s_Builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in PlayerLoop.AllObjects())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad)
                {
                    PlayerLoop.DestroyGameObject(go);
                }
            }
            Application.loadedLevelName = name;
            PlayerLoop.Build(build);
        }

        internal static bool IsRegistered(string name)
        {
            return s_Builders.ContainsKey(name);
        }

        internal static AsyncOperation QueueLoad(string name)
        {
            AsyncOperation op = new AsyncOperation();
            s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        // Runs the loads queued by LoadLevelAsync (at the start of a frame step).
        internal static void RunPendingLoads()
        {
            while (s_PendingLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_PendingLoads[0];
                s_PendingLoads.RemoveAt(0);
                LoadScene(load.Key);
                load.Value.progress = 1f;
                load.Value.isDone = true;
            }
        }

        internal static void ClearPendingLoads()
        {
            s_PendingLoads.Clear();
        }
    }
}

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug.Log, LogWarning and LogError.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>The name of the scene last loaded.</summary>
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Queues the scene's load; it is done at the start of the next frame step.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManager.QueueLoad(name);
        }

        /// <summary>True for a registered scene.</summary>
        public static bool CanStreamedLevelBeLoaded(string name)
        {
            return SceneManager.IsRegistered(name);
        }

        /// <summary>1 for a registered scene, else 0.</summary>
        public static float GetStreamProgressForLevel(string name)
        {
            return SceneManager.IsRegistered(name) ? 1f : 0f;
        }
    }

    /// <summary>A scene load in progress.</summary>
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }
}
