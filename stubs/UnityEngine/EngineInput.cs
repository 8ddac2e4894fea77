// A stand-in for the Unity engine: Input (fed by the host's setters), KeyCode and Cursor.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Held states set by the host; down and up edges are taken once per frame.
        sealed class Held<T>
        {
            internal readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
            readonly HashSet<T> last = new HashSet<T>();

            internal void Set(T key, bool on)
            {
                if (on)
                {
                    held.Add(key);
                }
                else
                {
                    held.Remove(key);
                }
            }

            internal void Advance()
            {
                down.Clear();
                up.Clear();
                down.UnionWith(held);
                down.ExceptWith(last);
                up.UnionWith(last);
                up.ExceptWith(held);
                last.Clear();
                last.UnionWith(held);
            }

            internal void Clear()
            {
                held.Clear();
                down.Clear();
                up.Clear();
                last.Clear();
            }
        }

        static readonly Held<KeyCode> keys = new Held<KeyCode>();
        static readonly Held<string> buttons = new Held<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static void SetKey(KeyCode key, bool down) => keys.Set(key, down);
        public static void SetMouseButton(int button, bool down) => keys.Set(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetButton(string buttonName, bool down) => buttons.Set(buttonName, down);

        public static bool GetKey(KeyCode key) => keys.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keys.up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        /// <summary>
        /// A button name that was never set gives false in this stub, unlike Unity, which throws an
        /// ArgumentException for a button that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttons.up.Contains(buttonName);

        internal static void Advance()
        {
            keys.Advance();
            buttons.Advance();
        }

        internal static void Clear()
        {
            keys.Clear();
            buttons.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
        Comma = 44,
        Minus = 45,
        Period = 46,
        Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59,
        Equals = 61,
        LeftBracket = 91,
        Backslash = 92,
        RightBracket = 93,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
        JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14,
        JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        /// <summary>
        /// This stub only stores the mode, while setting it in Unity also locks or confines the
        /// system cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }
}
