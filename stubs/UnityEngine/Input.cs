// Stand-in for the Unity engine: Input and KeyCode; the host sets the keys, the buttons and the cursor
// through Player, and the edges (down, up) last for one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds only part of Unity's KeyCode; the members given have Unity's values.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Plus = 43,
        Comma = 44,
        Minus = 45,
        Period = 46,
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
        Equals = 61,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        RightShift = 303,
        LeftShift = 304,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> wentDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> wentUp = new HashSet<KeyCode>();
        private static readonly bool[] buttonHeld = new bool[3];
        private static readonly bool[] buttonDown = new bool[3];
        private static readonly bool[] buttonUp = new bool[3];
        private static Vector3 cursorAtLastFrame;

        /// <summary>
        /// Only these names and the digits are known. Other Unity key names, such as "a" or "f1",
        /// throw ArgumentException here.
        /// </summary>
        private static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode>
        {
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return },
            { "escape", KeyCode.Escape }, { "space", KeyCode.Space }, { "+", KeyCode.Plus }, { ",", KeyCode.Comma },
            { "-", KeyCode.Minus }, { ".", KeyCode.Period }, { "=", KeyCode.Equals }, { "[-]", KeyCode.KeypadMinus },
            { "[+]", KeyCode.KeypadPlus }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
            { "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow }, { "right shift", KeyCode.RightShift },
            { "left shift", KeyCode.LeftShift },
        };

        static Input()
        {
            for (int digit = 0; digit <= 9; digit++)
            {
                keyNames.Add(digit.ToString(), KeyCode.Alpha0 + digit);
            }
        }

        public static Vector3 mousePosition { get; internal set; }

        public static Vector2 mouseScrollDelta { get; internal set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return wentDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return wentUp.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        public static bool GetKeyUp(string name)
        {
            return GetKeyUp(KeyFromName(name));
        }

        /// <summary>
        /// Only buttons 0 to 2 exist in this stub, and a higher index throws
        /// IndexOutOfRangeException. Unity also reads further mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return buttonHeld[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonUp[button];
        }

        /// <summary>"Mouse X" and "Mouse Y": the cursor's move since the last frame; "Mouse ScrollWheel": the scroll.</summary>
        public static float GetAxis(string axisName)
        {
            // These axes give the raw change in screen pixels. Unity scales them by the axis
            // settings in its Input Manager, such as sensitivity.
            switch (axisName)
            {
                case "Mouse X":
                    return mousePosition.x - cursorAtLastFrame.x;
                case "Mouse Y":
                    return mousePosition.y - cursorAtLastFrame.y;
                case "Mouse ScrollWheel":
                    return mouseScrollDelta.y;
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>A key by its name ("1", "up", "space", "escape", ...), as the host and GetKey(string) name them.</summary>
        internal static KeyCode KeyFromName(string name)
        {
            if (!keyNames.TryGetValue(name, out KeyCode key))
            {
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            }
            return key;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                wentDown.Add(key);
            }
            if (!down && held.Remove(key))
            {
                wentUp.Add(key);
            }
        }

        internal static void SetMouseButton(int button, bool down)
        {
            if (down && !buttonHeld[button])
            {
                buttonDown[button] = true;
            }
            if (!down && buttonHeld[button])
            {
                buttonUp[button] = true;
            }
            buttonHeld[button] = down;
        }

        internal static void EndFrame()
        {
            wentDown.Clear();
            wentUp.Clear();
            Array.Clear(buttonDown, 0, 3);
            Array.Clear(buttonUp, 0, 3);
            cursorAtLastFrame = mousePosition;
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            Array.Clear(buttonHeld, 0, 3);
            EndFrame();
            mousePosition = Vector3.zero;
            cursorAtLastFrame = Vector3.zero;
        }
    }
}
