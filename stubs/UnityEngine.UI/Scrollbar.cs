// Stand-in for Unity's UnityEngine.UI.Scrollbar: value is kept within 0..1 and fires
// onValueChanged(float) only when it really changes, as a user's drag does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float m_Value;
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = value < 0f ? 0f : (value > 1f ? 1f : value);
                if (m_Value == newValue)
                {
                    return;
                }
                m_Value = newValue;
                m_OnValueChanged.Invoke(newValue);
            }
        }

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }
    }
}
