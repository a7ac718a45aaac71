// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup. The player clicks an active, interactable
// toggle by flipping isOn. The prefabs' radio buttons name a ToggleGroup, the object they sit under: among
// its active toggles, turning one on turns the others off, and the one that is on cannot be turned off
// while no other is on (the game reads a group as the first of its toggles that is on).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public ToggleGroup group;

        private bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (value == m_IsOn)
                {
                    return;
                }
                if (group != null && IsActive())
                {
                    Toggle[] radioButtons = group.ActiveToggles();
                    if (!value && !Array.Exists(radioButtons, other => other != this && other.m_IsOn))
                    {
                        return;
                    }
                    if (value)
                    {
                        foreach (Toggle other in radioButtons)
                        {
                            other.m_IsOn = false;
                        }
                    }
                }
                m_IsOn = value;
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        // The active toggles under this object that name it as their group.
        internal Toggle[] ActiveToggles()
        {
            return Array.FindAll(gameObject.GetComponentsInChildren<Toggle>(), toggle => toggle.enabled && toggle.group == this);
        }
    }
}
