// Stand-in for the pumpkin Flash-player plug-in (SWF movie clips drawn by a Unity camera).
// A renderer: it is not rebuilt here, so these are plain members that draw nothing.
using UnityEngine;

namespace pumpkin.events
{
    public class CEvent
    {
        public object currentTarget;

        public CEvent(string type)
        {
        }
    }
}

namespace pumpkin.display
{
    public class DisplayObject
    {
        public float x;
        public float width;
        public float scaleX = 1f;
        public float alpha = 1f;
        public bool visible = true;
    }

    public class MovieClip : DisplayObject
    {
        public T getChildByName<T>(string name) where T : DisplayObject
        {
            return null;
        }

        public void gotoAndStop(string label)
        {
        }
    }

    public class Stage : MovieClip
    {
    }
}

namespace pumpkin.text
{
    public class TextFormat
    {
        public float letterSpacing;
    }

    public class Glyph
    {
        public float charWidth;
    }

    public class TextField : pumpkin.display.DisplayObject
    {
        public string text = string.Empty;
        public TextFormat textFormat = new TextFormat();

        public Glyph getGlyph(char c)
        {
            return new Glyph();
        }
    }
}

namespace pumpkin.swf
{
    public class MovieClipPlayer
    {
        public delegate void FrameCallback(pumpkin.events.CEvent e);
    }

    /// <summary>
    /// The camera that draws the SWF stage over the scene; the last one awake is the instance.
    /// </summary>
    public class MovieClipOverlayCameraBehaviour : MonoBehaviour
    {
        public static string overlayCameraName;
        public static MovieClipOverlayCameraBehaviour instance;
        public pumpkin.display.Stage stage = new pumpkin.display.Stage();

        void Awake()
        {
            instance = this;
        }
    }
}

// The scripts import these two namespaces without using a type from them.
namespace pumpkin.geom
{
    internal static class Namespace
    {
    }
}

namespace pumpkin.tween
{
    internal static class Namespace
    {
    }
}
