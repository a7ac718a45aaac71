// Stand-in for Unity's UnityEngine.Time: every frame is a fixed step of 0.02 s, so runs are repeatable;
// Time.time is the number of finished frames times the step.
namespace UnityEngine
{
    public static class Time
    {
        private const float Step = 0.02f;

        internal static int s_FinishedFrames;

        public static float deltaTime
        {
            get { return Step; }
        }

        public static float time
        {
            get { return s_FinishedFrames * Step; }
        }
    }
}
