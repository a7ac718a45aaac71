// Stand-in for Unity's UnityEngine.UI.Button: a control with a click event. The player clicks a button
// by calling onClick.Invoke() when the button is active and interactable.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        // The game swaps in a new one to drop a button's listeners.
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
