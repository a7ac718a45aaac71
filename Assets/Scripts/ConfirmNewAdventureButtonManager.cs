/*
 * Handles the new-adventure confirmation screen: Yes deletes the stored player, creates fresh
 * player data and enters GALAXY_MAP. No returns through GameStateManager.ExitStatus.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfirmNewAdventureButtonManager : ButtonManager
{
    // Properities
    protected override string CanvasGroupName { get { return "CG_ConfirmNewAdventure"; } }

    protected override void BindButtonDelegates()
    {
        // Yes
        var yes = canvasGroup.FindDescendantObject("YesButton").GetComponent<Button>();
        yes.onClick.AddListener(() => {
            if(GameConstants.INTERNETCONNECTION_ENABLED)
            {
                WorldScript.instance.gameDatabase.DeleteExistingPlayerData();
            } else {
                WorldScript.instance.gameDatabase.DeleteExistingPlayerData();
            }
            
            // create a new playerData
            WorldScript.instance.CreateNewPlayerData();
            // everything else will just flow
            GameStateManager.EnterNewState(GameState.GALAXY_MAP); 
        });

        ////////
        // No
        var no = canvasGroup.FindDescendantObject("NoButton").GetComponent<Button>();
        no.onClick.AddListener(() => {
            GameStateManager.ExitStatus();
        });
    }
}
