// Stand-in for Unity's Input, KeyCode, Touch and Physics: nothing is pressed unless the host says so
// (EngineHost.PointerOver / PointerDown / PointerUp / HoldKey); a tap holds mouse button 0 down for one frame over its
// object, releases it the next, and the ray casts of those frames hit that object; a press holds it until let go.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319,
        /// <summary>
        /// This enum has fewer codes than Unity's KeyCode, which also includes joystick buttons,
        /// among others.
        /// </summary>
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
    /// <summary>
    /// Only Began is defined here, while Unity's TouchPhase also has Moved, Stationary, Ended and
    /// Canceled.
    /// </summary>
    public enum TouchPhase { Began }
    public struct Touch { public Vector2 position; public TouchPhase phase; }

    public static class Input
    {
        internal static GameObject pendingPointer, pointer;
        internal static bool pendingHold, pendingRelease, hold;
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool pressFrame, releaseFrame, releaseNext;
        static Vector3 mouse;

        internal static void Clear()
        {
            pendingPointer = pointer = null; pendingKeys.Clear(); held.Clear(); down.Clear(); up.Clear();
            pressFrame = releaseFrame = releaseNext = pendingHold = pendingRelease = hold = false; mouse = Vector3.zero;
        }
        internal static void BeginFrame()
        {
            up.Clear(); foreach (var k in held) up.Add(k); held.Clear(); down.Clear();
            foreach (var k in pendingKeys) { held.Add(k); down.Add(k); up.Remove(k); }
            pendingKeys.Clear();
            releaseFrame = releaseNext || (hold && pendingRelease); releaseNext = false; pressFrame = false;
            if (pendingRelease) hold = pendingRelease = false;
            if (!releaseFrame && !hold) pointer = null;
            if (pendingPointer != null)
            {
                pointer = pendingPointer; pendingPointer = null; pressFrame = true; hold = pendingHold; releaseNext = !hold; releaseFrame = false;
                if (pointer) { var p = pointer.transform.position; mouse = new Vector3(p.x, p.y, 0); }   // Camera's identity screen maths
            }
        }
        // OnMouseDown on the press frame, OnMouseUp / OnMouseUpAsButton on the release frame, to the tapped object.
        internal static void SendMouseMessages()
        {
            if (!pointer || !pointer.IsLive) return;
            if (pressFrame) Engine.Send(pointer, "OnMouseDown", null);
            if (releaseFrame) { Engine.Send(pointer, "OnMouseUp", null); Engine.Send(pointer, "OnMouseUpAsButton", null); }
        }
        internal static GameObject Pointed => pointer && pointer.IsLive ? pointer : null;

        // A KeyCode name ("Escape", "A") or Unity's key name ("escape", "a", "1", "left shift", "up").
        internal static KeyCode ParseKey(string name)
        {
            var n = name.Trim();
            if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
            if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k) && !int.TryParse(n, out _)) return k;
            switch (n.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow; case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow; case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter; case "left ctrl": return KeyCode.LeftControl; case "right ctrl": return KeyCode.RightControl;
                case "back": return KeyCode.Escape;
            }
            if (n.StartsWith("mouse ", StringComparison.OrdinalIgnoreCase) && int.TryParse(n.Substring(6), out var m)) return KeyCode.Mouse0 + m;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        public static bool GetKey(KeyCode key) => held.Contains(key) || (key == KeyCode.Mouse0 && (pressFrame || hold));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key) || (key == KeyCode.Mouse0 && pressFrame);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key) || (key == KeyCode.Mouse0 && releaseFrame);
        public static bool GetKey(string name) => GetKey(ParseKey(name));
        public static bool GetKeyDown(string name) => GetKeyDown(ParseKey(name));
        public static bool GetKeyUp(string name) => GetKeyUp(ParseKey(name));
        /// <summary>
        /// Only button 0 can ever read true here, whereas in Unity buttons 1 and 2 report the right
        /// and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (pressFrame || hold);
        public static bool GetMouseButtonDown(int button) => button == 0 && pressFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && releaseFrame;
        public static Vector3 mousePosition => mouse;
        // The host's tap is a mouse click (as Unity's mouse simulation gives it), so no touches are reported.
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public struct RaycastHit
    {
        internal GameObject go;
        /// <summary>
        /// If the hit object has no Collider, reading this adds a BoxCollider to it. Unity's
        /// RaycastHit only reports the collider that was hit and never adds components.
        /// </summary>
        public Collider collider => go == null ? null : go.FindComp(typeof(Collider)) as Collider ?? go.AddComponent<BoxCollider>();
        public Transform transform => go?.transform;
    }

    // Every cast hits the object the host points at (that frame), and nothing otherwise.
    public static class Physics
    {
        static bool Hit(out RaycastHit hit)
        {
            hit = new RaycastHit { go = Input.Pointed };
            return hit.go != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Hit(out hitInfo);
        /// <summary>
        /// The ray, maxDistance and layerMask are all ignored, so objects on masked-out layers are
        /// still hit, unlike in Unity.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Hit(out hitInfo);
    }
}
