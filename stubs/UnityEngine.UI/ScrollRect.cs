// Stand-in for Unity's UnityEngine.UI.ScrollRect: holds its normalized scroll positions (0..1, 1 =
// top / 0 = left; content starts at the top) with no content layout. Linked scrollbars follow the
// position, and moving a linked scrollbar moves the position, as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private float m_VerticalNormalizedPosition = 1f;
        private float m_HorizontalNormalizedPosition;
        private Scrollbar m_VerticalScrollbar;
        private Scrollbar m_HorizontalScrollbar;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { SetVerticalNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_HorizontalNormalizedPosition; }
            set { SetHorizontalNormalizedPosition(value); }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                Unlink(m_VerticalScrollbar, SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (IsActive())
                {
                    Link(m_VerticalScrollbar, SetVerticalNormalizedPosition);
                }
            }
        }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                Unlink(m_HorizontalScrollbar, SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (IsActive())
                {
                    Link(m_HorizontalScrollbar, SetHorizontalNormalizedPosition);
                }
            }
        }

        // Links the scrollbars and brings them to the current position (Unity does the latter in
        // its next LateUpdate).
        private void OnEnable()
        {
            Link(m_VerticalScrollbar, SetVerticalNormalizedPosition);
            Link(m_HorizontalScrollbar, SetHorizontalNormalizedPosition);
            SetVerticalNormalizedPosition(m_VerticalNormalizedPosition);
            SetHorizontalNormalizedPosition(m_HorizontalNormalizedPosition);
        }

        private void OnDisable()
        {
            Unlink(m_VerticalScrollbar, SetVerticalNormalizedPosition);
            Unlink(m_HorizontalScrollbar, SetHorizontalNormalizedPosition);
        }

        private static void Link(Scrollbar scrollbar, UnityAction<float> call)
        {
            if (scrollbar != null)
            {
                scrollbar.onValueChanged.RemoveListener(call);
                scrollbar.onValueChanged.AddListener(call);
            }
        }

        private static void Unlink(Scrollbar scrollbar, UnityAction<float> call)
        {
            if (scrollbar != null)
            {
                scrollbar.onValueChanged.RemoveListener(call);
            }
        }

        // The content cannot move past its ends, so positions stay within 0..1.
        private void SetVerticalNormalizedPosition(float value)
        {
            m_VerticalNormalizedPosition = Clamp01(value);
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.value = m_VerticalNormalizedPosition;
            }
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            m_HorizontalNormalizedPosition = Clamp01(value);
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.value = m_HorizontalNormalizedPosition;
            }
        }

        private static float Clamp01(float value)
        {
            return value < 0f ? 0f : (value > 1f ? 1f : value);
        }
    }
}
