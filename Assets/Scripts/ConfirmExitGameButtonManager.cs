/*
 * Handles the exit confirmation screen: Yes quits the application and No returns through
 * GameStateManager.ExitStatus. Entering EXIT_GAME_STATE saves the player to disc first, so the
 * data is written before Yes can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfirmExitGameButtonManager : ButtonManager
{
    // Properties
    protected override string CanvasGroupName { get { return "CG_ExitGameScreen"; } }

    protected override void BindButtonDelegates()
    {
        // Yes
        var yes = canvasGroup.FindDescendantObject("YesButton").GetComponent<Button>();
        yes.onClick.AddListener(() => {
            Application.Quit();
        });

        ////////
        // No
        var no = canvasGroup.FindDescendantObject("NoButton").GetComponent<Button>();
        no.onClick.AddListener(() => {
            GameStateManager.ExitStatus();
        });
    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if(newState != GameState.EXIT_GAME_STATE)
        {
            return;
        }

        WorldScript.instance.gameDatabase.SavePlayerToDisc();
    }
}
