// Stand-in for Unity's UnityEngine.Handheld: Vibrate() does nothing (nothing shakes here).
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
