// Stand-in for Unity's UnityEngine.Random: Range (float inclusive, int max-exclusive), value, InitState.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // A float in [0, 1], both ends included as in Unity.
        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }
    }
}
