// Stand-in for UnityEngine.Random (Unity's engine is not available here): only what the game and the engine stand-in use.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;

        private static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // Evenly spaced over [0, 1] with both ends reachable.
        public static float value => s_Rng.Next(0, Steps + 1) / (float)Steps;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_Rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return t >= 1f ? maxInclusive : minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
