// Stand-in for Unity's Input: one touch that also drives mouse button 0, and keys, fed by the host through Engine (no axes: GetAxis answers 0).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public float deltaTime { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static readonly Queue<(TouchPhase phase, Vector2 p)> queued = new Queue<(TouchPhase, Vector2)>();
        internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool held, down, up, touchThisFrame;
        static Touch touch;

        internal static void Queue(TouchPhase phase, Vector2 p) => queued.Enqueue((phase, p));

        internal static void Reset()
        {
            queued.Clear(); queuedKeys.Clear(); keysDown.Clear();
            held = down = up = touchThisFrame = false; touch = default; mousePosition = Vector3.zero;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear(); keysDown.UnionWith(queuedKeys); queuedKeys.Clear();
            down = up = false;
            var last = touch.position;
            touch.deltaPosition = Vector2.zero;
            touch.deltaTime = Engine.FrameTime;
            if (queued.Count > 0)
            {
                var (phase, p) = queued.Dequeue();
                if (phase == TouchPhase.Began) { held = down = true; touch.deltaPosition = Vector2.zero; }
                else if (!held) { touchThisFrame = false; return; }
                else touch.deltaPosition = p - last;
                if (phase == TouchPhase.Ended) { held = false; up = true; }
                touch.phase = phase; touch.position = p;
                mousePosition = p; touchThisFrame = true;
            }
            else { touchThisFrame = held; touch.phase = TouchPhase.Stationary; }
        }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => touchThisFrame ? 1 : 0;
        public static Touch[] touches => touchThisFrame ? new[] { touch } : new Touch[0];
        /// <summary>
        /// GetKey and GetKeyDown both look only at the keys queued for this frame, so a key reads
        /// as held for just one frame, unlike Unity, where GetKey stays true for as long as the key
        /// is down.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => 0f;
    }
}
