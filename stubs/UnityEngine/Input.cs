// Part of the Unity engine stand-in: Input (keys simulated by the console and tests) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Clear = 12,
        Return = 13,
        Pause = 19,
        Escape = 27,
        Space = 32,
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
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
    }

    public static class Input
    {
        static readonly object gate = new object();
        static readonly List<KeyCode> pending = new List<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Stand-in only: GetKeyDown(key) is true during the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key)
        {
            lock (gate)
            {
                pending.Add(key);
            }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool anyKey { get { return down.Count > 0; } }

        internal static void BeginFrame()
        {
            down.Clear();
            lock (gate)
            {
                foreach (KeyCode k in pending)
                    down.Add(k);
                pending.Clear();
            }
        }

        internal static void Reset()
        {
            down.Clear();
            lock (gate)
            {
                pending.Clear();
            }
        }
    }
}
