// Stand-in for UnityEngine.Random (Unity 4/5 API): the members the game's scripts call, backed by System.Random.
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static readonly System.Random rng = new System.Random();

        // Integers: min inclusive, max exclusive; min when the range is empty.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            lock (rng)
            {
                if (min < max) return rng.Next(min, max);
                return rng.Next(max, min) + 1;
            }
        }

        // Floats: both ends inclusive.
        public static float Range(float min, float max)
        {
            double t;
            lock (rng) t = rng.Next() / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }
    }
}
