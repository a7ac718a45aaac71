// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase. The host feeds the input a frame ahead
// (Engine.PressKey, MouseDown, Swipe); at the start of each frame it becomes the current input: a key is
// down (GetKeyDown) and held (GetKey) only in the frame of the press, as is the mouse button; a swipe is
// one finger's touch over three frames.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        // Fed by the host for the next frame; a touch a frame.
        internal static readonly HashSet<KeyCode> s_PendingPresses = new HashSet<KeyCode>();
        internal static bool s_PendingMouseDown;
        internal static readonly Queue<Touch> s_PendingTouches = new Queue<Touch>();

        // This frame's input.
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static bool s_MouseDown;
        private static Touch[] s_Touches = new Touch[0];

        internal static void BeginFrame()
        {
            s_Down = new HashSet<KeyCode>(s_PendingPresses);
            s_PendingPresses.Clear();
            s_MouseDown = s_PendingMouseDown;
            s_PendingMouseDown = false;
            s_Touches = s_PendingTouches.Count > 0 ? new[] { s_PendingTouches.Dequeue() } : new Touch[0];
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        // Only the left button (0) is ever pressed here.
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_MouseDown;
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        // No accelerometer here: the device never moves.
        public static Vector3 acceleration
        {
            get { return Vector3.zero; }
        }
    }
}
