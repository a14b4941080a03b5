// Stand-in for Unity's UnityEngine.Random (the engine is not here): only the members the game calls.
namespace UnityEngine
{
    // One generator seeded with 0 at start so runs repeat exactly; InitState reseeds it.
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // min inclusive, max exclusive; min when the range is empty.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return rng.Next(minInclusive, maxExclusive);
        }

        // Float between min and max (Unity's max is inclusive; here it is reached only by rounding).
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (float)rng.NextDouble();
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
