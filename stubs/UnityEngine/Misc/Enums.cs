// Stand-in for Unity's UnityEngine.TextAnchor and UnityEngine.CameraClearFlags enums: the values the scripts use.
namespace UnityEngine
{
    // UpperLeft comes first: it is a Text's alignment until one is set.
    public enum TextAnchor
    {
        UpperLeft,
        MiddleLeft,
        MiddleCenter,
    }

    public enum CameraClearFlags
    {
        SolidColor,
    }
}
