// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: keys and touches are set by the host (headless engine for this project).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { A = 97, D = 100, S = 115, W = 119, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly Touch[] s_Touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }

        // Host side (not Unity): press or release a key. There is no touch screen here.
        public static void SetKey(KeyCode key, bool down) { if (down) s_Keys.Add(key); else s_Keys.Remove(key); }
    }
}
