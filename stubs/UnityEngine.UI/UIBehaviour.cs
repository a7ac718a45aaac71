// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour, the base of the UI components here (it
// lives in UnityEngine.EventSystems, a namespace the game imports).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // True while the component is enabled and its object is active in the hierarchy.
        public bool IsActive()
        {
            return enabled && gameObject != null && gameObject.activeInHierarchy;
        }
    }
}
