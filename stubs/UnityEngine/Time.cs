// Part of the Unity engine stand-in: Time (driven by EngineLoop).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact;
        internal static float delta;
        internal static int frames;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        public static float time { get { return (float)timeExact; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledTime { get { return (float)timeExact; } }
        public static float unscaledDeltaTime { get { return delta; } }
        public static int frameCount { get { return frames; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            timeExact = 0;
            delta = 0f;
            frames = 0;
            timeScale = 1f;
        }
    }
}
