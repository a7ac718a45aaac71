// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock: a control's interactable flag and the
// tint colours the game reads or sets (held, not drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // The game gives an offline shop link's label the disabled colour (the normal one when online) and
    // sets the normal and highlighted colours of a toggle it shows as a button.
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color disabledColor;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // A label in the normal colour reads plainly; in the disabled colour it is greyed out.
        public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.5f, 0.5f, 0.5f) };

        // Whether a user could operate the control: nothing but its own flag can block it here.
        public bool IsInteractable()
        {
            return interactable;
        }
    }
}
