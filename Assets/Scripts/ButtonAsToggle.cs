using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// This component colors a UI Toggle button like a normal button,
/// using the selected color while it is on and the unselected color while it is off.
/// </summary>
public class ButtonAsToggle : MonoBehaviour
{
    public Color unselectedColor;
    public Color selectedColor;

    /// <summary>
    /// Reapplies the colours every frame, so toggle changes made from code are picked up too.
    /// </summary>
    void Update()
    {
        Toggle toggle = gameObject.GetComponent<Toggle>();
        bool status = toggle.isOn;

        // Set buton-color depending on toggle-state
        var colors = toggle.colors;
        var currentToggleColor = status ? selectedColor : unselectedColor;
        // Highlighted is set to the same colour so that hovering does not hide the on/off state.
        colors.normalColor = currentToggleColor; // the colorblend fade was disabled from inspector
        colors.highlightedColor = currentToggleColor;
        toggle.colors = colors;
    }
}
