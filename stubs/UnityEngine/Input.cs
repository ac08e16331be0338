// Stand-in for the Unity engine: Input (keys, mouse and the first touch), set by the start program through Engine.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// GetKey is true only in the frame a key is pressed, like GetKeyDown, whereas Unity's GetKey
    /// stays true while the key is held; the left mouse button doubles as the single touch.
    /// </summary>
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift = 303, LeftShift = 304
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static Vector2 pos, delta;
        static bool held;
        internal static bool _pressed, _released;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && _pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && _released;
        public static Vector3 mousePosition => pos;
        public static int touchCount => held ? 1 : 0;
        public static Touch GetTouch(int index) => new Touch {
            position = pos, deltaPosition = delta,
            phase = _pressed ? TouchPhase.Began : _released ? TouchPhase.Ended : delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary
        };

        internal static void Press(KeyCode[] k) => keys.UnionWith(k);
        internal static void Pointer(Vector2 p, bool down) {
            delta += p - pos;
            pos = p;
            if (down && !held) _pressed = true;
            if (!down && held) _released = true;
            held = down;
        }
        internal static void EndFrame() { keys.Clear(); _pressed = _released = false; delta = Vector2.zero; }
        internal static void Reset() { EndFrame(); held = false; pos = Vector2.zero; }
    }
}
