namespace AlreNor.Tools.Class
{
    public static class RandomUtils
    {
        /// <summary>
        /// True with probability p (0..1), drawn from UnityEngine.Random so a seed repeats it.
        /// </summary>
        public static bool RandomBool(float p)
        {
            return UnityEngine.Random.value < p;
        }
    }
}
