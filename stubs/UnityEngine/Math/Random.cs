// Stand-in for Unity's UnityEngine.Random: Range (float inclusive, int max-exclusive), value.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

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
