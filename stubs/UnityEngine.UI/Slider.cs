// Stand-in for Unity's UnityEngine.UI.Slider: a value from 0 to 1 and its change event (ZeroToOneControl.cs).
namespace UnityEngine.UI
{
    public class Slider : ZeroToOneControl
    {
    }
}
