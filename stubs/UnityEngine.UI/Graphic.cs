// Stand-in for Unity's UnityEngine.UI.Graphic, Text and Image: UI graphics holding what the game gives
// them (colour, text, font, size, alignment, sprite); nothing is drawn. Only the text is ever read back.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color;
    }

    public class Text : Graphic
    {
        private string m_Text = "";

        // Never null, so the player and the game can read it as it is.
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font;

        public int fontSize;

        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
