// Stand-in for Unity's UnityEngine.UI.Scrollbar: a value from 0 to 1 and its change event (ZeroToOneControl.cs).
namespace UnityEngine.UI
{
    public class Scrollbar : ZeroToOneControl
    {
    }
}
