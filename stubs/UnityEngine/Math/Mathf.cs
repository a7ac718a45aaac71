// Stand-in for Unity's UnityEngine.Mathf: the float helpers the scripts call (clamped Lerp, banker's RoundToInt).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        // Halves go to the even number (Math.Round's default), as in Unity.
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // Where value lies between a and b, as 0..1; 0 when a and b are the same.
        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0f : Clamp01((value - a) / (b - a));
        }

        // Steps from current toward target by at most maxDelta, landing on the target when it is that close.
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            float gap = target - current;
            return Math.Abs(gap) <= maxDelta ? target : current + Math.Sign(gap) * maxDelta;
        }
    }
}
