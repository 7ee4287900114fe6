using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for the scenes: plain objects, UI elements and blank placeholder art and sound.
/// </summary>
public static class Make
{
    public static GameObject Obj(string name, GameObject parent = null, string tag = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        if (tag != null)
        {
            go.tag = tag;
        }
        return go;
    }

    public static GameObject Obj(string name, GameObject parent, Vector3 position)
    {
        GameObject go = Obj(name, parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>A UI element: an object with a RectTransform.</summary>
    public static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        go.SetActive(active);
        return go;
    }

    /// <summary>A UI element whose alpha can fade (CanvasGroup).</summary>
    public static GameObject Group(string name, GameObject parent, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<CanvasGroup>();
        return go;
    }

    public static Text Text(GameObject parent, string name, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button with its label in a child Text, as Unity's UI makes it.</summary>
    public static Button Button(GameObject parent, string name, string label = "")
    {
        Button b = Ui(name, parent).AddComponent<Button>();
        Text(b.gameObject, "Text", label);
        return b;
    }

    /// <summary>A slider (a HUD bar), in a CanvasGroup so that the HUD fade reaches it.</summary>
    public static Slider Slider(GameObject parent, string name)
    {
        GameObject go = Group(name, parent);
        return go.AddComponent<Slider>();
    }

    /// <summary>An object named "mcSpaceBar" with its label tfLabel.</summary>
    public static GameObject SpaceBar(GameObject parent)
    {
        GameObject go = Ui("mcSpaceBar", parent);
        Text(go, "tfLabel");
        return go;
    }

    /// <summary>The three help texts and the space bar label, as help panels hold them.</summary>
    public static void HelpTexts(GameObject parent)
    {
        Text(parent, "tfHelp1");
        Text(parent, "tfHelp2");
        Text(parent, "tfHelp4");
        SpaceBar(parent);
    }

    /// <summary>Blank sound of a set length.</summary>
    public static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>An audio source on the object, holding a blank clip.</summary>
    public static AudioSource Source(GameObject go, string clipName, float seconds)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = Clip(clipName, seconds);
        return source;
    }

    /// <summary>A mesh renderer with one plain material.</summary>
    public static MeshRenderer Renderer(GameObject go)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        Material m = new Material(Shader.Find("Diffuse"));
        m.name = go.name;
        r.material = m;
        return r;
    }

    public static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false)
    {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = size;
        c.isTrigger = isTrigger;
        return c;
    }

    /// <summary>An Animation holding blank clips of the given lengths; the first is the default.</summary>
    public static Animation Animation(GameObject go, float seconds, params string[] clips)
    {
        Animation anim = go.AddComponent<Animation>();
        foreach (string name in clips)
        {
            anim.AddClip(new AnimationClip { name = name, length = seconds }, name);
        }
        anim.clip = anim.GetClip(clips[0]);
        return anim;
    }

    public static ParticleSystem Particles(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }
}
