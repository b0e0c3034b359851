// Stand-in for Unity's input module: no touch, key or mouse unless a caller feeds one (Input.Simulate…), which lasts one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Reports what was fed for the current frame. Simulate… calls made between frames (or during one) are seen by the next
    /// frame's scripts and dropped at the start of the frame after. A key or mouse button fed down stays held until fed up.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> touchList = new List<Touch>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        private static bool hooked;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyNamed(name));
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);

        /// <summary>A key by its input-manager name ("a", "1", "space", "escape", "f1", "mouse 0").</summary>
        private static KeyCode KeyNamed(string name)
        {
            string n = (name ?? string.Empty).Replace(" ", string.Empty);
            if (n.Length == 1 && char.IsDigit(n[0])) n = "Alpha" + n;
            return System.Enum.TryParse(n, true, out KeyCode k) ? k : KeyCode.None;
        }

        /// <summary>Feeds one touch for one frame; the mouse position follows it, as Unity's touch-as-mouse does.</summary>
        public static void SimulateTouch(Vector2 position, TouchPhase phase, int fingerId = 0)
        {
            Hook();
            touchList.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
            mousePosition = new Vector3(position.x, position.y, 0f);
            if (fingerId == 0 && phase == TouchPhase.Began) SimulateKeyDown(KeyCode.Mouse0);
            if (fingerId == 0 && (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)) SimulateKeyUp(KeyCode.Mouse0);
        }

        /// <summary>Feeds a key (or KeyCode.Mouse0 + button) going down: GetKeyDown for one frame, GetKey until SimulateKeyUp.</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            Hook();
            held.Add(key);
            down.Add(key);
        }

        /// <summary>Feeds a key going up: GetKeyUp for one frame.</summary>
        public static void SimulateKeyUp(KeyCode key)
        {
            Hook();
            held.Remove(key);
            up.Add(key);
        }

        public static void SimulateMouseButtonDown(int button, Vector3 position)
        {
            mousePosition = position;
            SimulateKeyDown(KeyCode.Mouse0 + button);
        }

        public static void SimulateMouseButtonUp(int button, Vector3 position)
        {
            mousePosition = position;
            SimulateKeyUp(KeyCode.Mouse0 + button);
        }

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            PlayerLoop.OnFrame += Seen;
            PlayerLoop.OnReset += Clear;
        }

        /// <summary>What this frame has seen is dropped when the next frame starts.</summary>
        private static void Seen()
        {
            Touch[] seenTouches = touchList.ToArray();
            KeyCode[] seenDown = new List<KeyCode>(down).ToArray();
            KeyCode[] seenUp = new List<KeyCode>(up).ToArray();
            if (seenTouches.Length == 0 && seenDown.Length == 0 && seenUp.Length == 0) return;
            PlayerLoop.Post(() =>
            {
                touchList.RemoveRange(0, System.Math.Min(seenTouches.Length, touchList.Count));
                foreach (KeyCode k in seenDown) down.Remove(k);
                foreach (KeyCode k in seenUp) up.Remove(k);
            });
        }

        private static void Clear()
        {
            touchList.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
