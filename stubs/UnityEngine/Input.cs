// Stand-in for the Unity engine: Input, KeyCode, Touch and TouchPhase. The host sets the input
// for the next frame: the mouse position stays, pressed keys and touches last that one frame step.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        /// <summary>True during the frame step after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        /// <summary>Host: the key is down during the next frame step only.</summary>
        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        /// <summary>Host: the touches of the next frame step only.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches;
        }

        // End of a frame step: keys and touches are gone.
        internal static void ClearFrame()
        {
            s_KeysDown.Clear();
            s_Touches = new Touch[0];
        }

        internal static void Reset()
        {
            ClearFrame();
            mousePosition = Vector3.zero;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Moved = 1
    }

    /// <summary>Keys, with Unity's values.</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadPeriod = 266,
        KeypadDivide = 267,
        KeypadMultiply = 268,
        KeypadMinus = 269,
        KeypadPlus = 270,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293
    }
}
