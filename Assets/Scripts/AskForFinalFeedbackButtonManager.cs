/*
 * Drives the CG_AskForFinalFeedback screen: Yes moves to GAME_FINAL_FEEDBACK and No quits the
 * application. When the screen is entered from GAME_FINAL_FEEDBACK after feedback was given, the
 * screen becomes a plain exit prompt: Yes is hidden and No is relabelled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AskForFinalFeedbackButtonManager : ButtonManager
{
    // Properties
    protected override string CanvasGroupName { get { return "CG_AskForFinalFeedback"; } }

    protected override void BindButtonDelegates()
    {
        var proceedToFinalFeedback = canvasGroup.FindDescendantObject("YesButton").GetComponent<Button>();
        proceedToFinalFeedback.onClick.AddListener(() => {
            GameStateManager.EnterNewState(GameState.GAME_FINAL_FEEDBACK);
        });

        var proceedToExit = canvasGroup.FindDescendantObject("NoButton").GetComponent<Button>();
        proceedToExit.onClick.AddListener(() => {
            Application.Quit();
        });
    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        // This handler runs on every state entry and checks only the old state and the feedback
        // flag. This class never undoes these scene changes, so the exit layout stays on later
        // visits.
        if(oldState == GameState.GAME_FINAL_FEEDBACK && WorldScript.instance.playerData.FinalFeedbackGiven)
        {
            //Hide YES button, setup No button as Exit
            canvasGroup.FindDescendantObject("YesButton").SetActive(false);

            //Update Description text
            canvasGroup.FindDescendantObject("GameResultText").GetComponent<Text>().fontSize = 26;
            canvasGroup.FindDescendantObject("GameResultText").GetComponent<Text>().text = "You can now exit the game";

            //Update No button itself
            canvasGroup.FindDescendantObject("NoButton").FindDescendantObject("Text").GetComponent<Text>().fontSize = 26;
            canvasGroup.FindDescendantObject("NoButton").FindDescendantObject("Text").GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            canvasGroup.FindDescendantObject("NoButton").FindDescendantObject("Text").GetComponent<Text>().text = "Exit";
        }
    }
}
