// Stand-in for Unity's UnityEngine.Random: Range(min, max) for floats, both ends included.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // One of 2^24 + 1 evenly spaced values from min to max, ends included.
        public static float Range(float min, float max)
        {
            const int steps = 1 << 24;
            return min + (max - min) * (float)(generator.Next(0, steps + 1) / (double)steps);
        }
    }
}
