// Stand-in for the Unity engine (UnityEngine): Input, set by the host's part (example, tests).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<string> keysDown = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get; private set; }

        public static bool GetMouseButton(int button) => Valid(button) && held[button];
        public static bool GetMouseButtonDown(int button) => Valid(button) && down[button];
        public static bool GetMouseButtonUp(int button) => Valid(button) && up[button];
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
        static bool Valid(int b) => b >= 0 && b < held.Length;

        // Host side. Pressing a button not held marks it down; releasing a held one marks it up.
        // Down and up last until the end of the next frame.
        public static void SetMouseButton(int button, bool isHeld)
        {
            if (isHeld && !held[button]) down[button] = true;
            if (!isHeld && held[button]) up[button] = true;
            held[button] = isHeld;
        }
        public static void SetKeyDown(string key) => keysDown.Add(key);
        public static void SetTouchCount(int count) => touchCount = count;

        internal static void EndFrame()
        {
            for (int i = 0; i < held.Length; i++) down[i] = up[i] = false;
            keysDown.Clear();
        }

        internal static void ResetState()
        {
            EndFrame();
            for (int i = 0; i < held.Length; i++) held[i] = false;
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }
}
