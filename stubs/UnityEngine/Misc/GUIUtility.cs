// Stand-in for Unity's UnityEngine.GUIUtility: systemCopyBuffer holds the copied text in memory (no OS clipboard).
namespace UnityEngine
{
    public static class GUIUtility
    {
        private static string copyBuffer = "";

        public static string systemCopyBuffer
        {
            get { return copyBuffer; }
            set { copyBuffer = value ?? ""; }
        }
    }
}
