using System.Collections.Generic;

namespace AlreNor.Tools.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Picks with UnityEngine.Random, so Random.InitState repeats the pick. Throws on an empty
        /// list.
        /// </summary>
        public static T RandomElement<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
