// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup. Setting isOn to a new value fires
// onValueChanged(bool), as a user's click does (a click is isOn = !isOn on an active, interactable
// toggle). In a group, turning one toggle on turns the group's other toggles off (each firing its
// event), and unless the group allows switching off, its last toggle that is on stays on.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        private void OnEnable()
        {
            SetToggleGroup(m_Group, false);
        }

        private void OnDisable()
        {
            SetToggleGroup(null, false);
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (newGroup != oldGroup && m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private bool m_AllowSwitchOff;
        // The active toggles of the group; they register themselves when enabled.
        private List<Toggle> m_Toggles;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        // Turns every other toggle of the group off.
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Members())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (m_Toggles == null)
            {
                m_Toggles = new List<Toggle>();
            }
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            if (m_Toggles != null)
            {
                m_Toggles.Remove(toggle);
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        // A snapshot of the registered toggles that still name this group (a copied group may hold
        // entries of the original's toggles; those are skipped).
        private List<Toggle> Members()
        {
            List<Toggle> members = new List<Toggle>();
            if (m_Toggles != null)
            {
                foreach (Toggle toggle in m_Toggles)
                {
                    if (toggle != null && toggle.group == this)
                    {
                        members.Add(toggle);
                    }
                }
            }
            return members;
        }
    }
}
