/*
 * Shows a tutorial panel while in the GAME_TUTORIAL_SCREEN state and closes it on a click or
 * touch. Entering the state pauses the game and instantiates the prefab numbered by the player's
 * tutorial to show. Update closes the panel, signals it as seen and leaves the state. A recap
 * request, through the RequestTutorialRecap event, makes Update ignore input for one second.
 */
using UnityEngine;
using UnityEngine.UI;
using StarmapsConstants;

public class TutorialScreenButtonManager : ButtonManager {
	private GameObject tutorialBasePanel;
	private bool   helpRequested;
	/// <summary>
	/// Number of the prefab on screen, 0 when none is shown.
	/// </summary>
	private int      tutorialBeingShown = 0;
	private bool 	 IsTutorialRecapRequest = false;
	private float	 recapRequestEndTime = 0.0f;
	private Animator readerTutorialPanel_1;
	private float    totalLength;
	private float    waitTime;

	protected override string CanvasGroupName
	{
		get
		{
			return "CG_TutorialScreen";
		}
	}
	public TutorialScreenButtonManager() {
		GameEvents.RequestTutorialRecap				+= HandleTutorialRecapRequest;
	}
	
	public void Update() {
        if (GameStateManager.currentState != GameState.GAME_TUTORIAL_SCREEN) { return; }
		if (!IsTutorialRecapRequest) {
			if(Input.GetMouseButtonDown(0) || Input.touchCount > 0)
			{
				// Once tutorials 1000 and 1001 have both been seen, they chain: closing 1000
				// requests a recap of 1001 and re-enters the tutorial state, and closing 1001
				// returns to the reader screen. These skip the waitTime delay.
				if ((tutorialBeingShown == 1000 || tutorialBeingShown == 1001)
					&& WorldScript.instance.playerData.seenTutorials.Contains(1000)
					&& WorldScript.instance.playerData.seenTutorials.Contains(1001)) {
					if (tutorialBeingShown == 1000) {
						if(tutorialBasePanel != null)
						{
							Object.Destroy(tutorialBasePanel);
							GameEvents.SignalTutorialSeen(tutorialBeingShown);
							tutorialBeingShown = 0;
						}
						GameEvents.SignalTutorialRecapRequest(1001);
						GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
						return;
					} else {
						if(tutorialBasePanel != null)
						{
							Object.Destroy(tutorialBasePanel);
							GameEvents.SignalTutorialSeen(tutorialBeingShown);
							tutorialBeingShown = 0;
						}
						GameStateManager.ExitIntoStatus(GameState.READER_SCREEN);
						return;
					}
				} else if (Time.time > waitTime) {
					if(tutorialBasePanel != null)
					{
						GameEvents.SignalTutorialSeen(tutorialBeingShown);
						Object.Destroy(tutorialBasePanel);
						tutorialBeingShown = 0;
					}
					GameStateManager.ExitStatus();
				}
			}
		} else if(Time.time > recapRequestEndTime) {
			IsTutorialRecapRequest = false;
		}
	}

	protected override void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		if (newState == GameState.GAME_TUTORIAL_SCREEN)
		{
			GameEvents.SignalGamePaused(true);
			tutorialBeingShown = WorldScript.instance.playerData.tutorialToShow;
			Debug.Log("Tutorial being shown: " + tutorialBeingShown);
			GameObject prefab                  = Resources.Load(GameConstants.TUTORIAL_PREFAB_BASE_NAME + tutorialBeingShown) as GameObject;
			tutorialBasePanel                  = GameObject.Instantiate(prefab);
			RectTransform prefabRT             = tutorialBasePanel.GetComponent<RectTransform>();
			
			prefabRT.SetParent(canvasGroup.GetComponent<RectTransform>());
			prefabRT.anchorMin = Vector2.zero;
			prefabRT.anchorMax = Vector2.one;
			prefabRT.offsetMax = Vector2.zero;
			prefabRT.offsetMin = Vector2.zero;
			Vector3 pos        = prefabRT.localPosition;
			pos.z              = 0.0f;
			prefabRT.localPosition = pos;
			prefabRT.localScale    = Vector3.one;
			// Earliest time at which Update may close a tutorial outside the 1000/1001 chain.
			waitTime = Time.time + 1.0f;

		}
	}

	/// <summary>
	/// Also runs for the recap of 1001 that Update itself raises.
	/// </summary>
	private void HandleTutorialRecapRequest(int tutorial) {
		IsTutorialRecapRequest = true;
		recapRequestEndTime = Time.time  + 1.0f;
	}

}
