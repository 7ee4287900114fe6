/*
 * Drives the game from text commands. Start registers "empty_scene" and every level name from
 * ZG_Interface.LevelNames, builds the first scene, loads the empty scene and steps one frame.
 * Execute splits a line on spaces and dispatches on its first word: "wait" steps whole frames,
 * while click, key, mouse, swipe, press and release apply their input and then step exactly one
 * frame of FrameTime. Show is the only command that prints state. It walks the active objects
 * under "Canvas" and "TouchCanvas" into an indented tree, then appends the score and track percent
 * from ZG_GameManager.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part as a host: registers the scenes, builds the first scene, runs frames of 1/60 s and
/// turns command lines into input. Each input command (click, key, mouse, swipe, press, release)
/// takes effect in one frame.
/// </summary>
public static class Host
{
    /// <summary>
    /// At one sixtieth, about 0.01667 s, a game second is 60 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Registers the scenes, builds the first scene, loads empty_scene and runs the first frame.
    /// Callable again after PlayerLoop.Reset().
    /// </summary>
    public static void Start()
    {
        // The empty scene's builder does nothing, and each level name maps to LevelScene.Build.
        SceneManager.Register("empty_scene", () => { });
        foreach (string level in ZG_Interface.LevelNames)
        {
            SceneManager.Register(level, LevelScene.Build);
        }
        // FirstScene.Build is passed as a delegate here, not called directly, before the empty
        // scene is loaded.
        PlayerLoop.Build(FirstScene.Build);
        SceneManager.LoadScene("empty_scene");
        // The first frame starts the interface: the start page shows.
        PlayerLoop.Step(FrameTime);
    }

    /// <summary>Runs whole frames for this much game time.</summary>
    public static void Wait(float seconds)
    {
        // The time is rounded to whole frames. 0.5 s gives 30 frames, 0.01 s gives round(0.6) = 1,
        // and 0.005 s gives round(0.3) = 0, so nothing runs.
        int frames = Mathf.RoundToInt(seconds / FrameTime);
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.Step(FrameTime);
        }
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Execute(string line)
    {
        // Only spaces separate words, and runs of spaces collapse. A blank line returns at once
        // without stepping a frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        // A missing second word becomes "". For "wait" that makes float.Parse throw, so "wait"
        // needs a number such as "wait 1.5".
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "wait":
                // "wait" returns before the shared step at the end, so it adds no extra frame.
                Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                return string.Empty;
            case "click":
                // Only active objects are searched. With two buttons of the same name, whichever
                // FindObjectsOfType returns first wins.
                Button button = FindActive<Button>(arg);
                if (button == null)
                {
                    return "no active button " + arg + "\n";
                }
                // Invoking onClick directly runs the listeners without going through pointer
                // events or the button's interactable state.
                button.onClick.Invoke();
                break;
            case "key":
                // The parse ignores case, so "key space" gives KeyCode.Space. An unknown name
                // makes Enum.Parse throw.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "mouse":
                // The mouse command needs two numbers, as in "mouse 640 360". With fewer words,
                // words[2] throws.
                Input.mousePosition = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
                break;
            case "swipe":
                Touch touch = new Touch();
                // The touch sits at the horizontal centre, a sixth of the way up; a 1280×720
                // screen gives (640, 120). Any argument other than "left" moves it right by 40.
                touch.position = new Vector2(Screen.width * 0.5f, Screen.height / 6f);
                touch.deltaPosition = new Vector2(arg == "left" ? -40f : 40f, 0);
                touch.phase = TouchPhase.Moved;
                Input.SetTouches(touch);
                break;
            case "press":
            case "release":
                // Every GameObject has a Transform, so this finds any active object of that name,
                // with or without a button.
                GameObject target = FindActive<Transform>(arg)?.gameObject;
                if (target == null)
                {
                    return "no active object " + arg + "\n";
                }
                foreach (MonoBehaviour handler in target.GetComponentsInChildren<MonoBehaviour>())
                {
                    // GetComponentsInChildren also returns components on descendants. This check
                    // keeps only those on the named object itself.
                    if (handler.gameObject != target)
                    {
                        continue;
                    }
                    // A component that handles both down and up gets only the call that matches
                    // the command word.
                    if (words[0] == "press" && handler is IPointerDownHandler down)
                    {
                        down.OnPointerDown(new PointerEventData());
                    }
                    if (words[0] == "release" && handler is IPointerUpHandler up)
                    {
                        up.OnPointerUp(new PointerEventData());
                    }
                }
                break;
            case "show":
                return Show();
            // "quit" does nothing here and steps no frame. Program's loop stops on a trimmed
            // "quit" line before calling Execute.
            case "quit":
                return string.Empty;
            default:
                return "unknown command " + words[0] + "\n";
        }
        // Only the input commands break out of the switch, so each of them is followed by exactly
        // one frame.
        PlayerLoop.Step(FrameTime);
        return string.Empty;
    }

    /// <summary>The first component of type T on an active object of that name.</summary>
    static T FindActive<T>(string name) where T : Component
    {
        foreach (T component in UnityEngine.Object.FindObjectsOfType<T>())
        {
            if (component.gameObject.name == name)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// The active UI elements as an indented tree with their texts and slider values, then the
    /// score and the player's track percent.
    /// </summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string root in new[] { "Canvas", "TouchCanvas" })
        {
            // GameObject.Find sees only active objects. TouchCanvas exists only while a level is
            // loaded, and a missing root is skipped.
            GameObject canvas = GameObject.Find(root);
            if (canvas != null)
            {
                ShowElement(sb, canvas.transform, 0);
            }
        }
        // The GameManagers tag comes from FirstScene. Show needs that scene built, or GetComponent
        // on null throws.
        GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");
        ZG_GameManager gameManager = managers.GetComponent<ZG_GameManager>();
        sb.Append("score: ").Append(gameManager.Score).Append('\n');
        // The track percent is asked for only while a Player-tagged object exists and reads 0
        // otherwise. A value of 0.456 prints as 46%.
        float perc = GameObject.FindGameObjectWithTag("Player") != null ? gameManager.GetPlayerTrackPerc() : 0f;
        sb.Append("track: ").Append(Mathf.RoundToInt(perc * 100)).Append("%\n");
        return sb.ToString();
    }

    static void ShowElement(StringBuilder sb, Transform t, int depth)
    {
        // activeSelf checks the object's own flag, and returning here skips the whole subtree, so
        // children of an inactive object never print.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(t.name);
        Button button = t.GetComponent<Button>();
        Text text = t.GetComponent<Text>();
        Slider slider = t.GetComponent<Slider>();
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (button != null)
        {
            // A button's label is its first Text found by GetComponentInChildren, which
            // Make.Button puts in a child named "Text".
            Text label = t.GetComponentInChildren<Text>();
            sb.Append(" [button] \"").Append(label != null ? label.text : string.Empty).Append('"');
        }
        if (text != null)
        {
            sb.Append(" \"").Append(text.text).Append('"');
        }
        if (slider != null)
        {
            sb.Append(" [slider ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
        }
        // Alpha is printed only when below 1, so a fully shown group adds nothing and a cleared
        // overlay prints "[alpha 0.00]".
        if (group != null && group.alpha < 1f)
        {
            sb.Append(" [alpha ").Append(group.alpha.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
        }
        sb.Append('\n');
        // A button's children are not walked, so its label Text is not printed a second time as
        // its own line.
        if (button != null)
        {
            return;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            ShowElement(sb, t.GetChild(i), depth + 1);
        }
    }
}
