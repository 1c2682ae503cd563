// Part of the Unity engine stand-in: Input (keys simulated by the console and tests) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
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
