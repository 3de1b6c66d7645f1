// Stand-in for Unity's engine API: Input, Touch, TouchPhase and KeyCode. There is no mouse or touch
// screen, so no touch is ever reported; the host may release a key (the device's back key). Keeps values; no rendering, physics simulation,
// audio or input.
using System;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Ended = 3,
    }

    public enum KeyCode
    {
        Escape = 27,
        Alpha0 = 48,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static bool mousePresent { get { return false; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool anyKeyDown { get { return false; } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return released == key; }

        static KeyCode? released;

        // Host side: the key is released during the next frame.
        public static void ReleaseKey(KeyCode key) { released = key; }

        internal static void EndFrame() { released = null; }

        // As in Unity, asking for a touch that is not there throws.
        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }
    }
}
