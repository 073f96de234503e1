using System;
using System.Collections.Generic;

namespace AlreNor.Services.GameTools
{
    /// <summary>
    /// Hands out distinct rider names: Init draws a pool of names with UnityEngine.Random, and
    /// each GetRandomName takes one from it until none is left.
    /// </summary>
    public static class RandomNames
    {
        private static readonly string[] Names =
        {
            "Rider42", "SnowFox", "IceQueen", "PowderKid", "Shredder", "FrostByte", "YetiMan", "Carver",
            "BigAir", "Slopestar", "NoseGrab", "Avalanche", "ColdFeet", "Blizzard", "Moguls", "Tomahawk"
        };

        private static readonly List<string> Pool = new List<string>();

        /// <summary>
        /// Replaces the pool with count names, at most as many as are known.
        /// </summary>
        public static void Init(int count)
        {
            var remaining = new List<string>(Names);
            Pool.Clear();
            while (Pool.Count < count && remaining.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, remaining.Count);
                Pool.Add(remaining[index]);
                remaining.RemoveAt(index);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the pool is empty.
        /// </summary>
        public static string GetRandomName()
        {
            if (Pool.Count == 0)
            {
                throw new InvalidOperationException("No random name left; call Init first.");
            }
            string name = Pool[Pool.Count - 1];
            Pool.RemoveAt(Pool.Count - 1);
            return name;
        }
    }
}
