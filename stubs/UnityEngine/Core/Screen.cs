// Stand-in for Unity's UnityEngine.Screen: a fixed portrait phone screen (1080 x 1920 pixels, 420 dpi).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 420f; }
        }
    }
}
