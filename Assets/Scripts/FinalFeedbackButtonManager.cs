/*
 * Runs a paged questionnaire that appears when the game enters GAME_FINAL_FEEDBACK.
 * HandleEnteredGameState instantiates the background prefab under the canvas group and then calls
 * CreateFeedbackElements, which finds the three navigation buttons and the eighteen page objects
 * and wires their click listeners. NextPage and PreviousPage change currentPage by hiding one page
 * and showing another, with fixed jumps around a branch chosen by the radio buttons on page 7.
 * Once the form exists, Update shows or hides the buttons from currentPage each frame. The finish
 * listener builds a FinalFeedbackMessage from every page, sends it, saves the player's flag and
 * destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalFeedbackButtonManager : ButtonManager {
	protected override string CanvasGroupName {
		get {
			return "CG_FinalFeedback";
		}
	}
	
	
	/// <summary>
	/// Order matters here: SetPath casts a toggle's position under ReadRadioButtons straight to
	/// this enum, so the first toggle means Yes (0) and the second No (1). An index of -1, or any
	/// index past the second, matches neither named value.
	/// </summary>
	private enum WasStoryRead {
		Yes, No
	}

	/// <summary>
	/// Left empty because the buttons exist only after the panel prefab is instantiated;
	/// CreateFeedbackElements attaches their listeners instead.
	/// </summary>
	protected override void BindButtonDelegates() {}

	private Button NextButton, PreviousButton, FinishButton;
	private GameObject[] pages;
	private int currentPage;
	private WasStoryRead wasStoryRead;
	private GameObject finalBasePanel;
	/// <summary>
	/// Fixed count of pages that GetPages takes from FFPages, and also the upper bound passed to
	/// Mathf.Clamp in both navigation methods.
	/// </summary>
	private int numberOfPages = 18;
	/// <summary>
	/// True from the end of CreateFeedbackElements until the finish click, so Update touches no
	/// buttons before they are found or after their panel is destroyed.
	/// </summary>
	private bool isFeedbackFormCreated;
	private GameState oldGameState;
	
	// Update is called once per frame
	public void Update () {
		if (GameStateManager.currentState != GameState.GAME_FINAL_FEEDBACK) {
			return;
		}

		// Previous is hidden on page 0 and Next on the last page, so the plain one-step branches
		// in PreviousPage and NextPage are not offered at either end of the array.
		if (isFeedbackFormCreated) {			
			PreviousButton.gameObject.SetActive(currentPage > 0);
			NextButton.gameObject.SetActive(currentPage != pages.Length - 1);
			FinishButton.gameObject.SetActive(currentPage == pages.Length - 1);
		}
	}

	void CreateFeedbackElements ()
	{
		NextButton = canvasGroup.FindDescendantObject("NextButton").GetComponent<Button>();
		PreviousButton = canvasGroup.FindDescendantObject("PreviousButton").GetComponent<Button>();
		FinishButton = canvasGroup.FindDescendantObject("FinishButton").GetComponent<Button>();		
		pages = GetPages(canvasGroup.FindDescendantObject("FFPages"));
				
		NextButton.onClick.AddListener(() => {
			NextPage();
		});
		
		PreviousButton.onClick.AddListener(() => {
			PreviousPage();
		});		
		
		// The message is generated before the panel is destroyed because GenerateMessage reads
		// controls on every page, and the flag is cleared first so Update stops using the buttons.
		FinishButton.onClick.AddListener(() => {
			WorldScript.instance.betaHttpCommands.CreateFormAndSend(GenerateMessage());
			WorldScript.instance.playerData.FinalFeedbackGiven = true;
			WorldScript.instance.playerData.SaveToDatabase();
			isFeedbackFormCreated = false;
			GameStateManager.ExitStatus();
			Destroy(finalBasePanel);	
		});

		isFeedbackFormCreated = true;
	}
	
	/// <summary>
	/// Takes the first numberOfPages children of parent in hierarchy order, so a page's index
	/// equals its sibling index; a parent with fewer children makes GetChild fail.
	/// </summary>
	GameObject[] GetPages (GameObject parent)
	{
		GameObject[] pageObjects = new GameObject[numberOfPages];
		
		for (int i = 0; i < numberOfPages; i++) {
			pageObjects[i] = parent.transform.GetChild(i).gameObject;
		}
		
		return pageObjects;
	}

	private void NextPage() {
		// Page 6 leads straight to page 14, skipping pages 7 to 13; PreviousPage's branch for page
		// 14 mirrors this back to 6.
		if (currentPage == 6) {
			pages[currentPage].SetActive(false);
			pages[14].SetActive(true);	
			currentPage = 14;		
		} else if (currentPage == 7) {
			// Page 7 holds the read question, so SetPath reads it here; Yes moves on to page 8 and
			// No jumps to page 10.
			SetPath();
			switch (wasStoryRead) {

			case WasStoryRead.Yes:
				pages[currentPage].SetActive(false);
				pages[currentPage + 1].SetActive(true);		
				currentPage++;
				break;

			case WasStoryRead.No:
				pages[currentPage].SetActive(false);
				pages[10].SetActive(true);
				currentPage = 10;
				break;

			default:
				// Nothing selected: stay on this page.
				break;
			}
		} else if (currentPage == 9 && wasStoryRead == WasStoryRead.Yes) {
			pages[currentPage].SetActive(false);
			pages[11].SetActive(true);
			currentPage = 11;
		} else if (currentPage == 10 && wasStoryRead == WasStoryRead.No) {
			pages[currentPage].SetActive(false);
			pages[11].SetActive(true);
			currentPage = 11;

		} else {
			// Every other page steps by one, for example 11 to 12, 13 to 14 or 16 to 17.
			pages[currentPage].SetActive(false);
			pages[currentPage + 1].SetActive(true);		
			currentPage++;
		}
		// Bounds currentPage to 0 through numberOfPages after any jump or step.
		currentPage = Mathf.Clamp(currentPage, 0, numberOfPages);
	}
	
	private void PreviousPage () {
		if (currentPage == 14) {
			pages[currentPage].SetActive(false);
			pages[6].SetActive(true);
			currentPage = 6;
		} else if (currentPage == 11) {
			// Going back from page 11 returns to the last page of whichever branch was taken,
			// using the wasStoryRead value that SetPath stored when leaving page 7.
			switch (wasStoryRead) {
			
			case WasStoryRead.Yes:
				pages[currentPage].SetActive(false);
				pages[9].SetActive(true);
				currentPage = 9;
				break;
			
			case WasStoryRead.No:
				Debug.Log("CURRENT PAGE: " + currentPage);
				pages[currentPage].SetActive(false);
				pages[10].SetActive(true);
				currentPage = 10;
				break;
			
			default:
				// Nothing selected: stay on this page.
				break;
			}
		} else if (currentPage == 10 && wasStoryRead == WasStoryRead.No) {
			// On the No branch, page 10 was entered directly from page 7, so going back skips
			// pages 8 and 9.
			pages[currentPage].SetActive(false);
			pages[7].SetActive(true);
			currentPage = 7;
		} else {
			// Otherwise the page steps back by one, which also carries the Yes branch from 9 to 8
			// to 7.
			pages[currentPage].SetActive(false);
			pages[currentPage - 1].SetActive(true);		
			currentPage--;
		}
		
		currentPage = Mathf.Clamp(currentPage, 0, numberOfPages);
	}
	
	private void SetPath () {
		// Without an includeInactive argument, only active toggles are gathered. If none is on,
		// chosenIndex stays -1 and NextPage's default case keeps the player on page 7; if several
		// are on, the last one wins.
		var toggles = pages[7].FindDescendantObject("ReadRadioButtons").GetComponentsInChildren <Toggle>();
		var chosenIndex = -1;
		
		for (var i = 0; i < toggles.Length; i++) {
			if (toggles[i].isOn) {
				chosenIndex = i;
			}
		}
		Debug.Log("Number of toggles: " + toggles.Length + ", I chose: " + chosenIndex);
		
		wasStoryRead = (WasStoryRead) chosenIndex;
	}
	
	private FinalFeedbackMessage GenerateMessage () {
		// Answers are read by fixed page index and child name, so reordering FFPages or renaming a
		// child changes which field receives which answer. Toggle lookups pass true to include
		// inactive objects, since every page except the current one is hidden.
		var message = new FinalFeedbackMessage();
		
		message.a1 = pages[1].FindDescendantObject("OverallPuzzlesRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a2 = pages[1].FindDescendantObject("PuzzlesInput").GetComponent <InputField>().text;
		
		message.a3 = pages[2].FindDescendantObject("OverallStoryRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a4 = pages[2].FindDescendantObject("OVStoryInput").GetComponent <InputField>().text;
		
		message.a5 = pages[3].FindDescendantObject("OverallGfxRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a6 = pages[3].FindDescendantObject("OVGfxInput").GetComponent <InputField>().text;

		message.a7 = pages[4].FindDescendantObject("OverallSfxRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a8 = pages[4].FindDescendantObject("OVSfxInput").GetComponent<InputField>().text;
		
		message.a9 = pages[5].FindDescendantObject("OverallExpRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message. a10 = pages[5].FindDescendantObject("OVExpInput").GetComponent <InputField>().text;
		
		message.a11 = pages[6].FindDescendantObject("LearningRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a12 = pages[6].FindDescendantObject("EnjoymentRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a13 = pages[6].FindDescendantObject("DifficultyRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();			
		
		// A group value of 1 maps to Yes and 2 to No; any other value, such as no selection,
		// leaves an empty string.
		switch (pages[7].FindDescendantObject("ReadRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue()) {
			case 1:
				message.a14 = "Yes";
				break;
			case 2:
				message.a14 = "No";
				break;
			default:
				message.a14 = string.Empty;
				break;	
		}		
		
		message.a15 = pages[8].FindDescendantObject("HowEnjoyableRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a16 = pages[8].FindDescendantObject("DidLikeInput").GetComponent <InputField>().text	;
		message.a17 = pages[8].FindDescendantObject("DidntLikeInput").GetComponent <InputField>().text;
 
		message.a18 = pages[9].FindDescendantObject("ReadableRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
 
		message.a19 = pages[10].FindDescendantObject("WhyNotReadInput").GetComponent <InputField>().text;
		
		// Values 1 to 3 map to fixed reason texts; anything else gives an empty string.
		switch (pages[10].FindDescendantObject("WhatToReadButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue()) {
			case 1:
				message.a20 = "better readability";
				break;
			case 2:
				message.a20 = "shorter";
				break;
			case 3:
				message.a20 = "more visual presentation";
				break;
			default:
				message.a20 = string.Empty;
				break;
		}
		
		// Only a value of 1 counts as yes; any other value, including no selection, is sent as no.
		message.a21 = (pages[11].FindDescendantObject("WantToKnowMoreButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue() == 1)
			? "yes" : "no";
		message.a22 = (pages[11].FindDescendantObject("EasyFollowButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue() == 1)
			? "yes" : "no";
		message.a23 = pages[11].FindDescendantObject("CombinationInput").GetComponent <InputField>().text;
		
		message.a24 = (pages[12].FindDescendantObject("RelevantButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue() == 1)
			? "yes" : "no";
		message.a25 = pages[12].FindDescendantObject("UnderstandRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		
		message.a26 = pages[13].FindDescendantObject("LinkRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a27 = pages[13].FindDescendantObject("AdvisorRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();

		message.a28 = pages[14].FindDescendantObject("OverallGfxButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a29 = pages[14].FindDescendantObject("3WordsGfxInput").GetComponent <InputField>().text;
		message.a30 = pages[14].FindDescendantObject("OverallUiButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
				
		message.a31 = pages[15].FindDescendantObject("OverallSfxButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a32 = pages[15].FindDescendantObject("3WordsSfxInput").GetComponent <InputField>().text;			

		message.a33 = pages[16].FindDescendantObject("ContinuePlayingRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a34 = pages[16].FindDescendantObject("PayInput").GetComponent <InputField>().text;
		message.a35 = pages[16].FindDescendantObject("ImproveInput").GetComponent <InputField>().text;			
		
		message.a36 = pages[17].FindDescendantObject("RecommendRadioButtons").GetComponentsInChildren <Toggle>(true).GetToggleGroupValue();
		message.a37 = pages[17].FindDescendantObject("3WordsGameInput").GetComponent <InputField>().text;
		message.a38 = pages[17].FindDescendantObject("MobileGamesInput").GetComponent <InputField>().text;
						
		return message;
	}

	protected override void HandleEnteredGameState(GameState oldState, GameState newState) {
		// Called on each state change, but it acts only when the new state is GAME_FINAL_FEEDBACK.
		if (newState != GameState.GAME_FINAL_FEEDBACK) {
			return;
		}

		oldGameState = oldState;
		// If the prefab named by the base-name constant plus FinalBackground is missing, the cast
		// yields null and Instantiate fails.
		GameObject basePanel = Resources.Load(GameConstants.FEEDBACK_PREFAB_BASE_NAME + "FinalBackground") as GameObject;
		this.finalBasePanel = Instantiate(basePanel);
		RectTransform newTransform = finalBasePanel.GetComponent<RectTransform>();
		// SetParent keeps the world position by default, so the anchors, offsets, z and scale are
		// reset afterwards to make the panel fill the canvas group's rect exactly.
		newTransform.SetParent(canvasGroup.GetComponent<RectTransform>());
		newTransform.anchorMin = Vector2.zero;
		newTransform.anchorMax = Vector2.one;
		newTransform.offsetMax = Vector2.zero;
		newTransform.offsetMin = Vector2.zero;
		Vector3 newPosition = newTransform.localPosition;
		newPosition.z = 0; // set to the canvas plane.
		newTransform.localPosition = newPosition;
		newTransform.localScale = Vector3.one;

		// Elements are searched only after the panel is parented, because the buttons and FFPages
		// are looked up under canvasGroup.
		CreateFeedbackElements();
	}
}
