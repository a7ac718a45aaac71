/*
 * Wires the back button of the CG_Archive canvas group so that pressing it logs the press and
 * hands control to GameStateManager.ExitStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ArchiveButtonManager : ButtonManager
{
    // Properties
    protected override string CanvasGroupName { get { return "CG_Archive"; } }

    protected override void BindButtonDelegates()
    {
        ////////
        // Back / Exit
        var back = canvasGroup.FindDescendantObject("BackButton").GetComponent<Button>();
        back.onClick.AddListener( () => {
            Debug.Log("Archive back button pressed");
            GameStateManager.ExitStatus();
        });
    }
}
