// What the stand-ins of Unity's Slider and Scrollbar share: a value kept within 0..1 (the only range the
// game uses) that tells its listeners when it really changes, as a user's drag does.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class ZeroToOneControl : Selectable
    {
        private float m_Value;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (newValue != m_Value)
                {
                    m_Value = newValue;
                    onValueChanged.Invoke(newValue);
                }
            }
        }
    }
}
