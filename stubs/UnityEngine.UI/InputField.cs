// Stand-in for Unity's UnityEngine.UI.InputField: holds its text (what the user typed) and shows it in
// its textComponent, hiding the placeholder while there is text, as Unity does.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = "";
        private Text m_TextComponent;
        private Graphic m_Placeholder;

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
                UpdateLabel();
            }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = m_Text.Length == 0;
            }
        }
    }
}
