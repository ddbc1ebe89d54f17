// Stand-in for Unity's UnityEngine.Random: seeded, with a fixed default seed so every run is the same.
namespace UnityEngine
{
    public static class Random
    {
        public const int DefaultSeed = 12345;

        private static System.Random rng = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // In [0, 1].
        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // The upper end is excluded; min is returned when max <= min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * Mathf.PI * 2f, radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
