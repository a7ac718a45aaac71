// Stand-in for Unity's UnityEngine.Handheld: Vibrate() counts the vibrations asked for (nothing shakes here).
namespace UnityEngine
{
    public static class Handheld
    {
        public static int vibrationCount;

        public static void Vibrate()
        {
            vibrationCount++;
        }
    }
}
