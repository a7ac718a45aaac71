// Stand-in for Unity's UnityEngine.UI.ScrollRect: only the vertical scroll position the game reads and
// moves, from 0 (bottom) to 1 (top); a new view shows its top. No content is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_VerticalPosition = 1f;

        // The content cannot scroll past its ends.
        public float verticalNormalizedPosition
        {
            get { return m_VerticalPosition; }
            set { m_VerticalPosition = Mathf.Clamp01(value); }
        }
    }
}
