// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock: the interactable flag and the tint
// colours of a control (held, not drawn). IsInteractable tells whether a user could operate it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        private Color m_NormalColor;
        private Color m_HighlightedColor;
        private Color m_PressedColor;
        private Color m_DisabledColor;

        public Color normalColor
        {
            get { return m_NormalColor; }
            set { m_NormalColor = value; }
        }

        public Color highlightedColor
        {
            get { return m_HighlightedColor; }
            set { m_HighlightedColor = value; }
        }

        public Color pressedColor
        {
            get { return m_PressedColor; }
            set { m_PressedColor = value; }
        }

        public Color disabledColor
        {
            get { return m_DisabledColor; }
            set { m_DisabledColor = value; }
        }

        // Unity's defaults: white, (245,245,245), (200,200,200), (200,200,200,128).
        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.m_NormalColor = new Color(1f, 1f, 1f, 1f);
                block.m_HighlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f);
                block.m_PressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f);
                block.m_DisabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                return block;
            }
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        // No CanvasGroup can block interaction here, so this is the interactable flag.
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }
}
