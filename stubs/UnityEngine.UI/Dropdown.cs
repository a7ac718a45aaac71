// Stand-in for Unity's UnityEngine.UI.Dropdown: the options (a text each) and the index of the chosen one.
// Choosing an index (value) tells the listeners, as a user's choice does; with no options the value
// stays put. Clearing the options leaves the index as it is.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public readonly string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        private int m_Value;

        public readonly List<OptionData> options = new List<OptionData>();

        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // An index past either end picks the first or the last option.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
            {
                options.Add(new OptionData(text));
            }
        }
    }
}
