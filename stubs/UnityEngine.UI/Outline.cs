// Stand-in for Unity's UnityEngine.UI.Outline, an effect on a UI graphic: the game only switches it on
// and off (its enabled flag); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Outline : UIBehaviour
    {
    }
}
