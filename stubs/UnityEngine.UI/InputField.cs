// Stand-in for Unity's UnityEngine.UI.InputField: holds the text the user typed and shows it in its
// textComponent, hiding the placeholder while there is text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = "";

        // Both set by the prefabs.
        public Text textComponent;
        public Graphic placeholder;

        // Setting the text it already holds leaves the label alone (the game may have written to it).
        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? "";
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                if (textComponent != null)
                {
                    textComponent.text = m_Text;
                }
                if (placeholder != null)
                {
                    placeholder.enabled = m_Text.Length == 0;
                }
            }
        }
    }
}
