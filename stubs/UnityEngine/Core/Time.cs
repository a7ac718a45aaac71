// Stand-in for Unity's UnityEngine.Time: a fixed step of 0.02 s per frame, so runs are repeatable.
// Time.time is the number of finished frames times the step; frameCount counts the frames begun.
namespace UnityEngine
{
    public static class Time
    {
        internal static int s_FinishedFrames;

        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return s_FinishedFrames * 0.02f; }
        }

        public static int frameCount
        {
            get { return Engine.s_FrameIndex; }
        }
    }
}
