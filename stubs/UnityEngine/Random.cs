// Part of the Unity engine stand-in: Random (one System.Random state, reset by EngineLoop.Reset).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random state = new System.Random();

        public static void InitState(int seed)
        {
            state = new System.Random(seed);
        }

        internal static void Reset()
        {
            state = new System.Random();
        }

        /// <summary>min inclusive, max exclusive; returns min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return state.Next(min, max);
        }
    }
}
