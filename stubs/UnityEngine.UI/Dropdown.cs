// Stand-in for Unity's UnityEngine.UI.Dropdown (Unity 5.x): a list of options (OptionData with a text)
// and the chosen index. Setting value to a new index fires onValueChanged(int), as a user's choice
// does; with no options the value stays put. The chosen option's text is shown in captionText.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public class OptionData
        {
            private string m_Text;
            private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public OptionData(Sprite image)
            {
                m_Image = image;
            }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        // Created on first use, so a copied dropdown that never had options shares nothing.
        private List<OptionData> m_Options;
        private int m_Value;
        private Text m_CaptionText;
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get
            {
                if (m_Options == null)
                {
                    m_Options = new List<OptionData>();
                }
                return m_Options;
            }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = value < 0 ? 0 : (value > options.Count - 1 ? options.Count - 1 : value);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            if (m_Options != null && m_Value >= 0 && m_Value < m_Options.Count)
            {
                m_CaptionText.text = m_Options[m_Value].text ?? "";
            }
            else
            {
                m_CaptionText.text = "";
            }
        }

        // Unity 5.x keeps the value index as it is.
        public void ClearOptions()
        {
            options.Clear();
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                this.options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }
    }
}
