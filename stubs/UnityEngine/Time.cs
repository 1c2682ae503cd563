// Part of the Unity engine stand-in: Time (driven by EngineLoop).
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact;
        internal static float delta;
        internal static int frames;

        public static float time { get { return (float)timeExact; } }
        public static float deltaTime { get { return delta; } }

        internal static void Reset()
        {
            timeExact = 0;
            delta = 0f;
            frames = 0;
        }
    }
}
