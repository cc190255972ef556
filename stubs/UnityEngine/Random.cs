// Stand-in for Unity's Random (engine): not the real library.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return minInclusive < maxExclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so max is reached only by float rounding, while Unity's
            // float Range documents max as inclusive.
            return minInclusive + (maxInclusive - minInclusive) * (float)random.NextDouble();
        }
    }
}
