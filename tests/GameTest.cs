using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Resets the engine, the saved data and the game's statics before each test, and records the
/// errors the game logs. Helpers drive the game the way the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "railshooter-tests-prefs.txt");
    protected readonly List<string> Errors = new List<string>();

    protected GameTest()
    {
        PlayerLoop.Reset();
        foreach (Type t in typeof(ZG_Interface).Assembly.GetTypes().Concat(typeof(CytarenSdk).Assembly.GetTypes()))
        {
            if (t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("UnityEngine")) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(null, null);
            }
        }
        SetStatic(typeof(CEventHandler), "btLeft", false);
        SetStatic(typeof(CEventHandler), "btRight", false);
        MyEasyTouchManger.canShoot = true;
        WeaponsFactory.isUsingFakeLaser = false;
        Localizations.Instance = new Localizations();
        Screen.width = 1280;
        Screen.height = 720;
        Input.mousePosition = Vector3.zero;
        PlayerPrefs.FilePath = PrefsFile;
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error)
            Errors.Add(condition);
    }

    // ---- driving the game as the host does ----

    protected static string Do(string command) => Host.Execute(command);

    protected static void Wait(float seconds) => Host.Wait(seconds);

    protected static void Frame() => PlayerLoop.Step(1f / 60f);

    /// <summary>Starts the game and runs its first frame (the start page).</summary>
    protected static void Launch()
    {
        Host.Start();
        Frame();
    }

    /// <summary>From launch with no progress: Play, then level 1 is ingame.</summary>
    protected static void ToLevel1()
    {
        Launch();
        Do("click btPlaySP");
        Wait(0.5f);
    }

    /// <summary>Level 1 with the tutorial closed and gameplay started.</summary>
    protected static void StartGameplay()
    {
        ToLevel1();
        Do("click btPlayTutorial");
        Do("click btStartGame");
        Frame();
    }

    /// <summary>
    /// Clicks a button below parent by name, as the host does (onClick.Invoke, then a frame), also
    /// when the interface keeps it hidden.
    /// </summary>
    protected static void Click(GameObject parent, string name)
    {
        Tree(parent.transform).First(t => t.name == name).GetComponent<Button>().onClick.Invoke();
        Frame();
    }

    /// <summary>Runs frames until the condition holds (at most the given seconds); false if it never did.</summary>
    protected internal static bool Until(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition())
                return true;
            Frame();
        }
        return condition();
    }

    // ---- looking at the game ----

    protected static ZG_Interface Ui => GameObject.FindGameObjectWithTag("Interface").GetComponent<ZG_Interface>();
    protected static ZG_GameManager Gm => GameObject.FindGameObjectWithTag("GameManagers").GetComponent<ZG_GameManager>();
    protected static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    protected static ZG_SoundsManager IngameSounds => GameObject.FindGameObjectWithTag("IngameSounds").GetComponent<ZG_SoundsManager>();
    protected static ZG_OffgameSoundsManager OffgameSounds => GameObject.FindGameObjectWithTag("Interface").GetComponent<ZG_OffgameSoundsManager>();
    protected static TimeSource Master => TimeManager.Instance.MasterSource;

    /// <summary>Every object under the roots the game keeps or builds, active or not.</summary>
    protected static IEnumerable<Transform> All()
    {
        var roots = new HashSet<Transform>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            roots.Add(t.root);
        if (NewGameUI.Instance != null)
            roots.Add(NewGameUI.Instance.transform.root);
        return roots.SelectMany(Tree);
    }

    static IEnumerable<Transform> Tree(Transform t)
    {
        yield return t;
        for (int i = 0; i < t.childCount; i++)
            foreach (Transform c in Tree(t.GetChild(i)))
                yield return c;
    }

    /// <summary>The first object of that name, searched below the game's roots (inactive too).</summary>
    protected static GameObject Find(string name) => All().First(t => t.name == name).gameObject;

    protected static bool Shown(string name) => Find(name).activeInHierarchy;

    protected static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
                return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, field);
    }

    protected static void SetStatic(Type t, string field, object value) =>
        t.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);

    protected static object Call(object o, string method, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
                return m.Invoke(o, args);
        }
        throw new MissingMethodException(o.GetType().Name, method);
    }

    protected void AssertNoErrors() => Assert.Empty(Errors);
}
