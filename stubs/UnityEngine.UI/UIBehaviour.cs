// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, the base of every UI component (it lives
// in UnityEngine.EventSystems, as in Unity, which also makes `using UnityEngine.EventSystems;` compile).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // True while the component is enabled and its object is active in the hierarchy.
        public virtual bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }
}
