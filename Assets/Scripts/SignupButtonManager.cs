/*
 * Runs the signup form shown in the SIGNUP_MENU state. Entering that state instantiates the signup
 * prefab into the canvas group, then looks up its toggles, input fields and continue button by
 * name; leaving the state destroys the panel. Each frame while the form exists, the continue
 * button is enabled only when every field passes its check. Clicking it sends the collected
 * answers, records first startup and moves to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using StarmapsConstants;
using System;
using System.Linq.Expressions;

public class SignupButtonManager : ButtonManager {

	private Toggle[] 		genderGroup;
	private Toggle[] 		gamerBackgroundGroup;
	private InputField 		emailField;
	private InputField 		gamesPlayedField;
	private Button 			continueButton;
	
	private GameObject      signupBasePanel;
	
	/// <summary>
	/// Guards Update: the fields are null until CreateFeedbackElements runs, and the continue
	/// handler clears this flag again.
	/// </summary>
	private bool             isFeedbackFormCreated = false;
	
	protected override string CanvasGroupName
	{
		get
		{
			return "CG_Signup";
		}
	}
	
	public SignupButtonManager() {
	}
	
	protected override void BindButtonDelegates() {
	
	}
	
	public void Update() {
		if (GameStateManager.currentState != GameState.SIGNUP_MENU) { return; }
		if (isFeedbackFormCreated)
			continueButton.interactable = (AreMandatoryFieldsFilled(genderGroup) &&
			                            	AreMandatoryFieldsFilled(gamerBackgroundGroup) &&
			                            	isValidEmailAddress(emailField.text) &&
											gamesPlayedField.text != string.Empty);
	}

	/// <summary>
	/// The prefab must already be parented under canvasGroup, since every control is found by name
	/// there: GenderRB1-2, GamerRB1-3, EmailInput, gamesPlayedInput and ContinueButton.
	/// </summary>
	private void CreateFeedbackElements() {
		genderGroup = new Toggle[2];
		for (int i = 1; i <= genderGroup.Length; i++)
			genderGroup[i-1] = canvasGroup.FindDescendantObject("GenderRB" + i).GetComponent<Toggle>();
		
		gamerBackgroundGroup = new Toggle[3];
		for (int i = 1; i <= gamerBackgroundGroup.Length; i++)
			gamerBackgroundGroup[i-1] = canvasGroup.FindDescendantObject("GamerRB" + i).GetComponent<Toggle>();

		emailField = canvasGroup.FindDescendantObject("EmailInput").GetComponent<InputField>();
		gamesPlayedField = canvasGroup.FindDescendantObject("gamesPlayedInput").GetComponent<InputField>();
		
		continueButton = canvasGroup.FindDescendantObject("ContinueButton").GetComponent<Button>();
		continueButton.onClick.AddListener(() => {
			// The player ID joins the email and the current time in binary form, so the same email
			// gives a different ID on each signup.
			GameConstants.SetPlayerSpecificID(emailField.text + "_" + DateTime.Now.ToBinary());
		    	
		     WorldScript.instance.betaHttpCommands.CreateFormAndSend(GenerateSignupMessage());
		     isFeedbackFormCreated = false;
			 GameStateManager.UsingBase(GameState.ROOT_STATE);
			 GameStateManager.EnterNewState(GameState.MENU_MAIN);
		     WorldScript.instance.gameDatabase.SetFirstStartup();
		});		
		isFeedbackFormCreated = true;
	}
	
	private bool isValidEmailAddress(string address) {
		string substr;
		try{
			substr = address.Substring(address.IndexOf("@"));
		}
		catch(Exception e){
			return false;
		}

		if (substr == string.Empty)
			return false;
		
		return substr.Contains(".");
	}

	private SignupMessage GenerateSignupMessage()
	{
		SignupMessage returnedMessage = new SignupMessage();
		// Only a group value of 1 gives "Woman"; any other value gives "Man".
		returnedMessage.Gender = genderGroup.GetToggleGroupValue() == 1 ? "Woman" : "Man";
		switch (gamerBackgroundGroup.GetToggleGroupValue())
		{
			case 1:
				returnedMessage.GamerProfile = "Casual";
				break;
			case 2:
				returnedMessage.GamerProfile = "Heavy";
				break;
			case 3:
				returnedMessage.GamerProfile = "Developer";
				break;
			// Any other value leaves GamerProfile unset.
			default:
				break;
		}
		returnedMessage.Email                 = emailField.text;
		returnedMessage.HowManyPuzzlesPlayed  = gamesPlayedField.text;
		return returnedMessage;
	}

	public GameObject GetSignupPanel()
	{
		return signupBasePanel;
	}

	protected override void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		if (oldState == GameState.SIGNUP_MENU)
			UnityEngine.Object.Destroy(signupBasePanel);

		if (newState != GameState.SIGNUP_MENU)
			return;

		// Stretches the panel over the whole canvas group with zero offsets, zero local z and unit
		// scale before the controls are looked up.
		GameObject prefab = Resources.Load(GameConstants.FEEDBACK_PREFAB_BASE_NAME + "SignupBackground") as GameObject;
		signupBasePanel                    = GameObject.Instantiate(prefab);
		RectTransform prefabRT             = signupBasePanel.GetComponent<RectTransform>();
		
		prefabRT.SetParent(canvasGroup.GetComponent<RectTransform>());
		prefabRT.anchorMin = Vector2.zero;
		prefabRT.anchorMax = Vector2.one;
		prefabRT.offsetMax = Vector2.zero;
		prefabRT.offsetMin = Vector2.zero;
		Vector3 pos        = prefabRT.localPosition;
		pos.z              = 0.0f;
		prefabRT.localPosition = pos;
		prefabRT.localScale    = Vector3.one;
		CreateFeedbackElements();
	}
}
