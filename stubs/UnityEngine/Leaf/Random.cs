// Stand-in for the Unity engine's Random (not Unity's code): one seedable generator shared by the game;
// InitState(seed) starts a repeatable sequence.

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _generator = new System.Random();

        public static void InitState(int seed) => _generator = new System.Random(seed);

        /// <summary>A float in 0..1, both ends included.</summary>
        public static float value => _generator.Next(0, (1 << 24) + 1) / (float) (1 << 24);

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An int in min..max-1 (max excluded); min when both are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
            {
                return _generator.Next(minInclusive, maxExclusive);
            }
            return minInclusive == maxExclusive ? minInclusive : minInclusive - _generator.Next(0, minInclusive - maxExclusive);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = insideUnitSphere;
                    if (p.sqrMagnitude > 1e-4f)
                    {
                        return p.normalized;
                    }
                }
            }
        }
    }
}
