// Stand-in for Unity's UnityEngine.UI.Button: a Selectable with an onClick event. A user's click is
// onClick.Invoke() on an active, enabled, interactable button (IsActive() && IsInteractable()).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }
}
