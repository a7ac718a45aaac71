// Stand-in for Unity's UnityEngine.UI.BaseMeshEffect, Shadow and Outline: effects on a UI graphic's
// mesh; here only their enabled flag (from Behaviour) is used, and nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
    }

    public class Outline : Shadow
    {
    }
}
