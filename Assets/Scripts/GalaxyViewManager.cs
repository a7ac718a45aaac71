/*
 * Runs the galaxy map screen. On entering the galaxy map state it rebuilds the visible star map,
 * stars, lanes, per-star progress markers and number labels from player data, and it wires the
 * toolbar and popup buttons. Its constructor subscribes to teleport, galaxy-change, portal,
 * star-click and swipe events, which toggle button and star clickability, open the "not available"
 * popup or move to the reader or intro state. Update polls input only while in the galaxy map,
 * closing popups once waitForSecond has passed and revealing the star pointer after the intro
 * closes. HandleGalaxyChanged sets changingGalaxy and the two galaxy indexes, and
 * HandleTeleportEnded reads them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GalaxyViewManager : ButtonManager {
	private Button quitButton;
	private Button settingsButton;
	private Button shopButton;
	private Animator shopIconAnimator;
	private GameObject StarsCollectedParent;
	private Text StarsCollectedTotalText;

	/// <summary>
	/// Star indexes that SetStarNumber skips, so these stars never get a number label.
	/// </summary>
	private List<int> portalIndexes = new List<int> { 98, 99, 100, 199, 200, 299, 300 };
	/// <summary>
	/// Popup texts keyed by galaxy index: HandleGalaxyChangeRequested looks up the requested index,
	/// and HandleStarClicked uses key 2 for star 199.
	/// </summary>
	private Dictionary<int, string> NotAvailableText = new Dictionary<int, string>() { 
		{1, "An energy barrier pushed you away from the galactic portal.\n\r\nGo to the shop to unlock the new galaxy\nand continue the adventure!"},
		{2, "This portal didn't open despite your efforts.\n\r\nIt seems that you'll need\nmore help to open this portal.*\n\r\n<size=14>*the next galaxy will be available soon</size>"},
	};

	/// <summary>
	/// Lane GameObject names hidden by SetStarAndLaneVisibilities when RESTRICT_PLANETS is on;
	/// matching is by exact name, so a renamed lane would stay visible.
	/// </summary>
	private List<string> restrictedLanes = new List<string> (){ "lane 112-113", "lane 113-114", "lane 114-115",
															  "lane 113-116", "lane 115-117",
															   "lane 116-117", "lane 117-199", "lane 117-118", "lane 118-119"
	};

	/// <summary>
	/// Label text for the tutorial stars 1000 and 1001; SetStarNumber reads it only for tutorial
	/// stars that have no STAR_NUMBERING entry.
	/// </summary>
	private Dictionary<int,string> TutorialPlanetNames =new Dictionary<int,string>() { { 1000, "Earth" }, { 1001, "Mars" } };

	/// <summary>
	/// Runs when the manager is created, so WorldScript.instance and its star map container must
	/// already exist. Handlers are registered here, not on state entry, so they also fire while
	/// other screens are active.
	/// </summary>
	public GalaxyViewManager() : base() {
		GameEvents.GameWasLaunched += new BasicHandler(HandleGameWasLaunched);
		GameEvents.TeleportStarted += new BooleanIntBooleanHandler (HandleTeleportStarted);
		GameEvents.TeleportEnded += new BasicHandler(HandleTeleportEnded);
		GameEvents.GalaxyChangeRequested += new IntHandler(HandleGalaxyChangeRequested);
		GameEvents.GalaxyChanged += new IntIntHandler(HandleGalaxyChanged);		
		GameEvents.PortalReceived += new BooleanHandler(HandlePortalReceived);
		GameEvents.StarClicked += new IntStringHandler(HandleStarClicked);
		GameEvents.SwipeDistanceLastFrame += new Vector2Handler (HandleSwipeDistanceLastFrame);
		StarMapContainerScript starMapContainerScript = WorldScript.instance.starMapContainer.GetComponent<StarMapContainerScript>();
		// The pointer is searched for only under the first star map, whatever galaxy is current.
		GameObject starMap = starMapContainerScript.starmaps[0];
		starPointerGameobject = starMap.FindDescendantObject("planetPointer");
		startShowingPointer = false;
	}

	protected override string CanvasGroupName { get { return "CG_GalaxyButtons"; } }

	/// <summary>
	/// Looked up on first use and cached; Unity's overloaded null check also triggers a fresh
	/// lookup if the cached component was destroyed.
	/// </summary>
	private GalaxyBackgroundContainerScript _gbcs = null;
	private GalaxyBackgroundContainerScript GalaxyBackgroundContainerScript {
		get {
			if (_gbcs == null) {
				_gbcs = WorldScript.instance.galaxyBackgroundContainer.GetComponent<GalaxyBackgroundContainerScript>();
			}
			return _gbcs;
		}
	}

	private StarMapContainerScript _smcs = null;
	private StarMapContainerScript StarMapContainerScript {
		get {
			if (_smcs == null) {
				_smcs = WorldScript.instance.starMapContainer.GetComponent<StarMapContainerScript>();
			}
			return _smcs;
		}
	}

	/// <summary>
	/// Every control is found by its child name under the canvas group, so these names must match
	/// the scene hierarchy exactly.
	/// </summary>
	protected override void BindButtonDelegates() {
		quitButton = canvasGroup.FindDescendantObject("GalaxyToMenu").GetComponent<Button>();
		settingsButton = canvasGroup.FindDescendantObject("GameSettings").GetComponent<Button>();
		shopButton = canvasGroup.FindDescendantObject("ShopIcon").GetComponent<Button>();
		noInternetPanel = canvasGroup.FindDescendantObject("NoInternetPanel");
		noFurtherStory = canvasGroup.FindDescendantObject ("NoFurtherStoryAvailable");
		toGalaxyShop = canvasGroup.FindDescendantObject ("ToGalaxyShop");
		nextGalaxyNotBought = canvasGroup.FindDescendantObject ("NextGalaxynotBought");
		backToGalaxyMap = canvasGroup.FindDescendantObject ("btnBackToGalaxy");
		galaxyNotAvailableText = nextGalaxyNotBought.FindDescendantObject ("introText").GetComponent<Text> ();
		introTutorialScreen = canvasGroup.FindDescendantObject ("IntroTutorialScreen");
		advisorPosition = canvasGroup.FindDescendantObject ("advisorPos");
		introATT = introTutorialScreen.FindDescendantObject ("introText").GetComponent<AutoTypeText>();
		helpButton = canvasGroup.FindDescendantObject ("helpButton");
		// The help button replays tutorial 1002 by signalling the recap before switching to the
		// tutorial state.
		helpButton.GetComponent<Button> ().onClick.AddListener (() => {
			GameEvents.SignalTutorialRecapRequest (1002);
			GameStateManager.EnterNewState (GameState.GAME_TUTORIAL_SCREEN);
		});
		StarsCollectedParent = canvasGroup.FindDescendantObject("StarsCollectedTotal");
		StarsCollectedTotalText = canvasGroup.FindDescendantObject("starAmount").GetComponent<Text>();
		// Assigning a new ButtonClickedEvent drops any listeners set in the Inspector, so only the
		// listener added here runs.
		quitButton.onClick = new Button.ButtonClickedEvent();
		quitButton.onClick.AddListener(() => GameStateManager.ExitStatus());
		settingsButton.onClick = new Button.ButtonClickedEvent();
		settingsButton.onClick.AddListener(() => GameStateManager.EnterNewState(GameState.GAME_OPTIMIZATION));
		shopButton.onClick = new Button.ButtonClickedEvent();
		shopButton.onClick.AddListener (() => {
			// Pushes waitForSecond one second ahead so the same click or touch that opened the
			// no-internet panel does not close it again in Update.
			waitForSecond = Time.time + 1.0f;
			if(GameConstants.INTERNETCONNECTION_ENABLED)
				GameStateManager.EnterNewState(GameState.SHOP_VIEW);
			else
				noInternetPanel.SetActive(true);
		});

		shopIconAnimator = canvasGroup.FindDescendantObject ("ShopIcon").GetComponent<Animator>();

		// This button's onClick is not replaced, so this listener runs alongside any existing
		// ones; the extra signal tells listeners the shop was opened from the portal popup.
		toGalaxyShop.GetComponent<Button>().onClick.AddListener (() => {
			waitForSecond = Time.time + 1.0f;
			if(GameConstants.INTERNETCONNECTION_ENABLED){
				GameStateManager.EnterNewState(GameState.SHOP_VIEW);
				GameEvents.SignalShopEnterFromGalaxyPortal();
			}else
				noInternetPanel.SetActive(true);
		});

		// Closes the portal popup and turns the toolbar buttons and stars back on, undoing
		// SetButtonsInteractability(false) from the popup paths.
		backToGalaxyMap.GetComponent<Button>().onClick.AddListener (()=> {
			if(nextGalaxyNotBought.activeSelf){
				nextGalaxyNotBought.SetActive(false);
			}
			SetButtonsInteractability(true);
		});
	}

	/// <summary>
	/// Does nothing outside GALAXY_MAP, so popups left open under another state are not dismissed
	/// here.
	/// </summary>
	public void Update(){

		if (GameStateManager.currentState != GameState.GALAXY_MAP)
			return;

		// Reset no internet connection panel
		if (noInternetPanel.activeSelf) {
			// The inner if is the body of the time check; any mouse press or any active touch
			// after the delay closes the panel. touchCount > 0 holds on every frame a finger stays
			// down, not only the first.
			if (Time.time > waitForSecond)
			if (Input.GetMouseButtonDown (0) || Input.touchCount > 0) {
					noInternetPanel.SetActive (false);
			}
		}

		if (noFurtherStory.activeSelf) {
			if (Time.time > waitForSecond)
			if (Input.GetMouseButtonDown (0) || Input.touchCount > 0) {
				noFurtherStory.SetActive (false);
			}
		}

		// Sets the animator flag once; later frames skip it because GetBool already returns true.
		if (blinkShopIcon && !shopIconAnimator.GetBool ("IsHelpNeeded")) {
			shopIconAnimator.SetBool("IsHelpNeeded", true);
		}

		// When click at first time on screen: close intro tutorial window and show star with pointer
		if (introTutorialScreen.activeSelf) {
			// The first click or touch on the intro closes it and schedules the pointer half a
			// second later instead of showing it at once.
			if (Input.GetMouseButtonDown (0) || Input.touchCount > 0) {
				ResetIntroTutorial ();
				startShowingPointer = true;
				waitForSecond = Time.time + 0.5f;
			}
		}

		// Example: a tap at Time.time 10.0 sets waitForSecond to 10.5, so the pointer appears and
		// the buttons unlock on the first frame after 10.5.
		if (startShowingPointer && Time.time > waitForSecond) {
			startShowingPointer = false;
			starPointerGameobject.SetActive (true);
			SetButtonsInteractability (true);
		}
	}

	/// <summary>
	/// Reloads the intro message and empties the visible text, so the next time the intro is shown
	/// it types again from an empty field.
	/// </summary>
	private void ResetIntroTutorial(){		
		introATT.SetMessage (GameConstants.INTRO_TUTORIAL_TEXT);	
		introATT.GetTextComponent ().text = string.Empty;
		introTutorialScreen.FindDescendantObject ("introText").SetActive (false);
		introTutorialScreen.SetActive (false);
	}
		
	// in galaxy view, you shouldn't be able to swipe or click stars while transitioning states
	private void SetButtonsInteractability(bool value) {
		// Called with false when a teleport starts or a portal popup opens and with true when
		// either ends; buttons and stars always change together.
		quitButton.interactable = value;
		settingsButton.interactable = value;
		shopButton.interactable = value;
		List<GameObject> starsInCurrentGalaxy = StarUtils.AllStarsInGalaxy(-1);
		foreach(GameObject star in starsInCurrentGalaxy) {
			star.GetComponent<StarScript>().SetClickable(value);
		}
	}

	/// <summary>
	/// Only the star map whose list position equals currentGalaxy stays active. Example:
	/// currentGalaxy 1 activates starmaps[1] and deactivates the rest.
	/// </summary>
	private void SetStarMapVisibilities() {
		int currentGalaxyIndex = WorldScript.instance.playerData.currentGalaxy;
		List<GameObject> starMaps = WorldScript.instance.starMapContainer.GetComponent<StarMapContainerScript>().starmaps;
		foreach(GameObject starmap in starMaps) {
			starmap.SetActive(starMaps.IndexOf(starmap) == currentGalaxyIndex);
		}
	}

	private void SetStarAndLaneVisibilities() {
		List<GameObject> allStarsInCurrentGalaxy    = StarUtils.AllStarsInGalaxy(-1);
		List<GameObject> allLanesInCurrentGalaxy    = StarUtils.AllLanesInGalaxy(-1);
		StarAndLaneGameObjects starsAndLanesToBeActivated    = StarUtils.ActivatedStarsAndLanes();
		foreach(GameObject star in allStarsInCurrentGalaxy) {
			// Activate solved stars by default
			int starIndex = star.GetComponent<StarScript>().index;
			bool starIsSolved = WorldScript.instance.playerData.IsStarSolved(starIndex);
			// Star 99 is always hidden. With RESTRICT_PLANETS on, non-tutorial stars above 112 are
			// hidden too: 113 is hidden, while 112 and tutorial star 1000 follow the activated
			// set.
			if (starIndex == 99 || (!star.GetComponent<StarScript> ().isTutorialStar && GameConstants.RESTRICT_PLANETS  && starIndex > 112))
				star.SetActive (false);
			else
				star.SetActive(starsAndLanesToBeActivated.stars.Contains(star));
			// The completed look is applied even to hidden stars, so it is already correct if they
			// are shown later.
			star.GetComponent<StarVisuals>().SetCompleted(starIsSolved);
		}
		foreach(GameObject lane in allLanesInCurrentGalaxy) {
			// Lane "lane 15-99" is always hidden, matching the always-hidden star 99.
			if(lane.name == "lane 15-99" || (GameConstants.RESTRICT_PLANETS && restrictedLanes.Contains(lane.name)))
				lane.SetActive(false);
			else
				lane.SetActive(starsAndLanesToBeActivated.lanes.Contains(lane));
		}
	}

	/// <summary>
	/// Sets number of collected stars on toolbar like on galaxy view.
	/// </summary>
	private void SetTotalStarsCollected(){
		// Example: a total of 5 shows " x5"; a total of 0 or less hides the whole counter.
		StarsCollectedParent.SetActive (true);
		int starTotal = WorldScript.instance.playerData.GetTotalStarsCollected ();
		if (starTotal > 0) {						
			StarsCollectedTotalText.text = " x" + starTotal;
		} else {
			StarsCollectedParent.SetActive (false);
		}
	}

	/// <summary>
	/// Per star, the order matters: old children are removed first so repeated redraws do not stack
	/// markers, and markers must exist before TurnOnCollectedStarMarkers looks them up by name.
	/// </summary>
	private void RedrawStarsMarkers() {
		List<GameObject> allStarsInCurrentGalaxy = StarUtils.AllStarsInGalaxy(-1);

		foreach(GameObject star in allStarsInCurrentGalaxy) {
			DeleteMarkersForStar(star);
			AddStarMarkersForStar(star);
			TurnOnCollectedStarMarkers(star);
			SetStarNumber(star);
		}
	}

	/// <summary>
	/// Empties the list from the front, passing every descendant to DestroyAndReassignToParent with
	/// no name filter, so number labels go as well as markers.
	/// </summary>
	private void DeleteMarkersForStar(GameObject star) {
		List<GameObject> descendants = star.AllDescendants(true);
		while (descendants.Count > 0) {
			GameObject descendant = descendants[0];
			descendants.RemoveAt(0);			
			descendant.DestroyAndReassignToParent(WorldScript.instance.gameObject);
		}
	}

	private void AddStarMarkersForStar(GameObject star) {
		int starIndex = star.GetComponent<StarScript>().index;
		// The tutorial stars get no progress markers.
		if (starIndex == 1000 || starIndex == 1001)
			return;

		int mapCountInStar = StarUtils.MapCountInStar(starIndex);
		int solvedMapCountAtStar = WorldScript.instance.playerData.SolvedMapCountAtStar(starIndex);
		// The prefab is loaded from Resources on every call, once per star per redraw.
		GameObject starCollectedPrefab = Resources.Load<GameObject>("Graphics/Prefabs/"+GameConstants.STAGE_STARS_COLLECT_PREFAB_NAME);

		for (int i = 0; i < mapCountInStar; i++) {
			GameObject starCollected = GameObject.Instantiate(starCollectedPrefab);
			// Parent is set first so the following localPosition is relative to the star. Markers
			// step back from the root offset by one spacing per map; the i == 0 branch gives the
			// same value the general formula would.
			starCollected.transform.parent = star.transform;			
			if (i == 0) {
				starCollected.transform.localPosition = GameConstants.STAR_COLLECT_ROOT_OFFSET;
			} else {
				starCollected.transform.localPosition = GameConstants.STAR_COLLECT_ROOT_OFFSET - i * GameConstants.STAR_COLLECT_SPACING;
			}
			starCollected.name = "star_collected_" + i;
			star.CopyLayerToAllDescendants ();
			// Only the first solvedMapCountAtStar markers stay active. Example: 2 of 4 maps solved
			// keeps markers 0 and 1 and deactivates 2 and 3.
			bool shouldBeColored = i <= solvedMapCountAtStar - 1;
			if (!shouldBeColored)
				starCollected.SetActive (false);
		}
	}

	private void TurnOnCollectedStarMarkers(GameObject star) {
		int starIndex = StarUtils.StarIndex(star);
		// The map count is read before the tutorial-star check, but only used after it.
		int mapCountInStar = StarUtils.MapCountInStar(starIndex);

		// No markers for the tutorial stars
		if (starIndex == 1000 || starIndex == 1001)
			return;

		for (int i = 0; i < mapCountInStar; i++) {
			// Relies on the "star_collected_" + i names given in AddStarMarkersForStar.
			GameObject starCollectedForMap = star.FindDescendantObject("star_collected_" + i);

			int starsCollectedFromMap = WorldScript.instance.playerData.GetStarsCollectedFromMap(starIndex, i);
			// Turns on one collected mark per star earned on map i. Example: 2 stars collected
			// lights the marks under slots "star0" and "star1".
			for (int u = 0; u < starsCollectedFromMap; u++) {
				GameObject starSlot = starCollectedForMap.FindDescendantObject("star" + u);
					GameObject collectedMark = starSlot.FindDescendantObject("star_collected");
				collectedMark.SetActive(true);
			}			
		}
	}

	private void SetStarNumber(GameObject star) {
		
		// Portal stars listed in portalIndexes get no label.
		if(portalIndexes.Contains(star.GetComponent<StarScript>().index))
			return;
	
		GameObject starNumberPrefab = Resources.Load<GameObject>(GameConstants.PLANET_NUMBER_PREFAB_NAME);

		GameObject starNumber = GameObject.Instantiate (starNumberPrefab);
		starNumber.transform.parent = star.transform;	

		// Tutorial star labels are offset slightly up and to the right; other labels sit at the
		// star's centre.
		starNumber.transform.localPosition = star.GetComponent<StarScript>().isTutorialStar ? new Vector3(0.2f,0.1f,0f) : new Vector3(0f,0f,0f);

		Renderer renderer = starNumber.FindDescendantObject ("Text").GetComponent <Renderer>();
		renderer.sortingLayerID = 647327203;
		// The main text gets order 11 and its descendants get 10 on the same layer, so the main
		// text draws above its copies.
		renderer.sortingOrder = 11;

		TextMesh text  = renderer.gameObject.GetComponent<TextMesh>();

		// Label priority: a STAR_NUMBERING entry, then the tutorial name, then the raw index.
		// Example: star 1000 with no numbering entry shows "Earth".
		if(GameConstants.STAR_NUMBERING.ContainsKey(star.GetComponent<StarScript>().index)){
			int stageNumber = 0;
			GameConstants.STAR_NUMBERING.TryGetValue(star.GetComponent<StarScript>().index,out stageNumber);
			text.text = stageNumber.ToString();
		}else if(star.GetComponent<StarScript>().isTutorialStar){
			text.fontSize = 35;
			text.text = TutorialPlanetNames[star.GetComponent<StarScript>().index];
		}else{
			text.text = star.GetComponent<StarScript>().index.ToString();
		}

		// Each descendant renderer must also carry a TextMesh; it is given the same text and, for
		// tutorial stars, the same size 35 font.
		foreach (GameObject g in renderer.gameObject.AllDescendants(true)) {		
			Renderer ren = g.GetComponent <Renderer>();	
			ren.sortingLayerID = renderer.sortingLayerID;
			ren.sortingOrder = 10;
			TextMesh txtMesh = g.GetComponent<TextMesh>();
			txtMesh.text = text.text;
			if(star.GetComponent<StarScript>().isTutorialStar){
				txtMesh.fontSize = 35;
			}
		}
	}

	/// <summary>
	/// Background and star map are activated before visibilities and markers are set; the signal
	/// goes out last so listeners see the finished galaxy.
	/// </summary>
	private void ConstructGalaxyVisuals() {
		SetTotalStarsCollected ();
		int galaxyIndex = WorldScript.instance.playerData.currentGalaxy;
		GalaxyBackgroundContainerScript.ActivateGalaxy(galaxyIndex);
		StarMapContainerScript.ActivateStarMap(galaxyIndex);
		SetStarMapVisibilities();
		SetStarAndLaneVisibilities();
		RedrawStarsMarkers();
		GameEvents.SignalGalaxyVisualsConstructed(galaxyIndex);
	}

	protected override void HandleEnteredGameState(GameState oldState, GameState newState) {
		if (newState == GameState.GALAXY_MAP) {
			// The intro tutorial appears only on the first entry, because adventureStarted is set
			// to true straight after this check.
			if (!WorldScript.instance.playerData.adventureStarted) {
				introTutorialScreen.SetActive (true);
				introTutorialScreen.FindDescendantObject ("introText").SetActive (true);
				if(introATT.IsStartCoroutinePlayed())
					introATT.beginCoroutine = true;
				SetButtonsInteractability (false);
			} else {
				starPointerGameobject.SetActive(false);
			}

			WorldScript.instance.playerData.adventureStarted = true;

			// Entering the map clears a pause left in the player data.
			if (WorldScript.instance.playerData.IsGamePaused ())
				GameEvents.SignalGamePaused (false);

			ConstructGalaxyVisuals ();
			blinkShopIcon = true;
			// The help button appears only once tutorial 1002 has been seen, since it replays that
			// tutorial.
			if (WorldScript.instance.playerData.seenTutorials.Contains (1002)) {
				helpButton.SetActive (true);
			}

			// After the reader, the no-further-story popup appears at most once, when star 112 is
			// solved and current; the two tutorial checks that follow run independently of it and
			// of each other.
			if (oldState == GameState.READER_SCREEN) {
				if (!WorldScript.instance.playerData.noFurtherStoryShown && WorldScript.instance.playerData.IsStarSolved (112) && WorldScript.instance.playerData.currentStarIndex.Equals(112)){
					waitForSecond = Time.time + 2.0f;
					noFurtherStory.SetActive(true);
					WorldScript.instance.playerData.noFurtherStoryShown = true;
				}

				Debug.Log (string.Format("GalaxyViewManager: newState: {0} oldState: {1}", newState.ToString(), oldState.ToString()));

				// Tutorial - after we solve first planet, we have to show tutorial menu
				if (WorldScript.instance.playerData.IsStarSolved (1) && !WorldScript.instance.playerData.seenTutorials.Contains (1002)) {
					GameEvents.SignalTutorialRecapRequest (1002);
					GameStateManager.EnterNewState (GameState.GAME_TUTORIAL_SCREEN);
				}

				if (WorldScript.instance.playerData.IsStarSolved (7) && !WorldScript.instance.playerData.seenTutorials.Contains (1004)) {
					GameEvents.SignalTutorialRecapRequest (1004);
					GameStateManager.EnterNewState (GameState.GAME_TUTORIAL_SCREEN);
				}
			}

			// Coming back from the shop stops the icon's blinking for good by disabling its
			// outline and animator, and closes the portal popup if it is still open.
			if (oldState == GameState.SHOP_VIEW) {
				blinkShopIcon = false;
				shopButton.GetComponent<Outline> ().enabled = false;
				shopIconAnimator.enabled = false;

				if (nextGalaxyNotBought.activeSelf) {
					nextGalaxyNotBought.SetActive(false);
					SetButtonsInteractability(true);
				}
			}
		}
		// Any state change away from the galaxy map hides the no-internet panel.
		if (oldState == GameState.GALAXY_MAP) {
			if (noInternetPanel.activeSelf)
				noInternetPanel.SetActive (false);
		}
	}

	protected override void HandleExitingGameState(GameState oldState, GameState newState) {
		if (oldState == GameState.GALAXY_MAP) {
			// Another exit condition is traveling to another galaxy, which by itself is a new GALAXY_MAP state...
			StarMapContainerScript.DeactivateAllStarMaps();
		}
	}

	void HandleGameWasLaunched() {
		// Keeps every star map hidden from launch until the galaxy map state first builds its
		// visuals.
		StarMapContainerScript.DeactivateAllStarMaps();
	}

	void HandleTeleportStarted(bool displayBeginning, int starIndex, bool isGalaxyPortal) {
		SetButtonsInteractability(false);
	}

	// 1. resume galaxy map state after traveling in galaxy view
	// 2. launch next state after traveling in star map view
	void HandleTeleportEnded() {
		SetButtonsInteractability(true);
		// Without a galaxy change, every teleport ends in the reader. With one, the reader opens
		// only when moving to a higher galaxy onto an unsolved star: 0 to 1 on an unsolved star
		// opens it, 1 to 0 stays on the map.
		if (!changingGalaxy)
			GameStateManager.EnterNewState(GameState.READER_SCREEN);
		
		if (changingGalaxy && newGalaxyIndex > oldGalaxyIndex &&
		    !WorldScript.instance.playerData.IsCurrentStarSolved ())
			GameStateManager.EnterNewState (GameState.READER_SCREEN);
		// Cleared here so the next ordinary teleport is not treated as a galaxy change.
		changingGalaxy = false;
	}

	void HandleGalaxyChangeRequested(int newGalaxyIndex) {

		// The change is allowed if either global flag is set, the player owns the galaxy or its
		// pack has been bought.
		if(GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES	|| GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES_UNCONDITIONALLY ||
			WorldScript.instance.playerData.IsGalaxyOwned(newGalaxyIndex) || 
			PurchaseManager.IsProductBought(PurchaseManager.galaxyPackIDs[newGalaxyIndex])){
			Debug.Log("Galaxy change approved");
			// Moving to a higher galaxy goes through the INTRO_TEXT state first; a lower galaxy is
			// approved straight away.
			if(newGalaxyIndex > WorldScript.instance.playerData.currentGalaxy)
				GameStateManager.EnterNewState(GameState.INTRO_TEXT);
			else	
				GameEvents.SignalGalaxyChangeApproved (newGalaxyIndex);	
		}else{			
			Debug.Log("Next galaxy not bought");				
			galaxyNotAvailableText.text = NotAvailableText[newGalaxyIndex];	
			// Galaxy 2 hides the shop link, matching its "available soon" text.
			if(newGalaxyIndex == 2)
				toGalaxyShop.SetActive(false);
			else
				toGalaxyShop.SetActive(true);
			if(!nextGalaxyNotBought.activeSelf){
				nextGalaxyNotBought.SetActive(true);
			}
			SetButtonsInteractability(false);	
		}	
		// Player data is saved whether the change was approved or refused.
		WorldScript.instance.gameDatabase.SavePlayerToDisc();
	}

	/// <summary>
	/// Only star 199 is handled here; it opens the galaxy-2 popup without a shop link and locks the
	/// buttons until the popup is closed.
	/// </summary>
	void HandleStarClicked (int index, string text) {
		// Check if portal has been clicked...
		if (index == 199) {
			galaxyNotAvailableText.text = NotAvailableText[2];	
			toGalaxyShop.SetActive(false);

			if(!nextGalaxyNotBought.activeSelf){
				nextGalaxyNotBought.SetActive(true);
			}
			SetButtonsInteractability(false);	
		}
	}

	/// <summary>
	/// Set by HandleGalaxyChanged and read by HandleTeleportEnded to decide whether to open the
	/// reader after a galaxy jump.
	/// </summary>
	private int oldGalaxyIndex;
	private int newGalaxyIndex;
	private bool changingGalaxy;
	private bool blinkShopIcon;
	private GameObject nextGalaxyNotBought;
	private Text galaxyNotAvailableText;
	private float totalLength;
	private bool AllowedInstructionChecks = false;
	private GameObject helpButton;
	private GameObject noFurtherStory;
	private GameObject toGalaxyShop;
	private GameObject backToGalaxyMap;
	private PurchaseManager _pm;
	private PurchaseManager PurchaseManager {
		get {
			if (_pm == null) {
				_pm = WorldScript.instance.purchaseManager;
			}
			return _pm;
		}
	}
	private GameObject introTutorialScreen;
	private bool startShowingPointer;
	private GameObject advisorPosition;
	private GameObject advisorCaptain;
	private AutoTypeText introATT;
	private GameObject starPointerGameobject;
	private GameObject btnReturn;
	private GameObject noInternetPanel;
	/// <summary>
	/// Shared time gate: the shop buttons, the intro close and the no-further-story popup each push
	/// it forward, and Update compares Time.time against it.
	/// </summary>
	private float waitForSecond;

	/// <summary>
	/// Records the jump for HandleTeleportEnded, makes the target star current, then reports a
	/// click from the source star to the target star with the flag set to true.
	/// </summary>
	void HandleGalaxyChanged(int oldGalaxyIndex, int newGalaxyIndex) {
		this.oldGalaxyIndex = oldGalaxyIndex;
		this.newGalaxyIndex = newGalaxyIndex;
		changingGalaxy = true;

		GameObject sourceStar = StarUtils.SourceStarForGalaxyJump(oldGalaxyIndex, newGalaxyIndex);
		GameObject targetStar = StarUtils.TargetStarForGalaxyJump(oldGalaxyIndex, newGalaxyIndex);
		GameEvents.SignalCurrentStarChangeRequested(StarUtils.StarIndex(targetStar));
		GameEvents.SignalStarClickHandled((StarUtils.StarIndex(sourceStar)), StarUtils.StarIndex(targetStar), true);
	}

	/// <summary>
	/// Only galaxy portals rebuild the visuals, for the now-current galaxy, before asking for the
	/// ship to be moved; other portals are ignored here.
	/// </summary>
	void HandlePortalReceived(bool isGalaxyPortal) {
		if (isGalaxyPortal) {
			Debug.Log ("Construct galaxy visuals");
			ConstructGalaxyVisuals ();
			GameEvents.SignalShipRelocationRequested ();
		}
	}

	/// <summary>
	/// Any swipe hides the star pointer shown after the intro tutorial.
	/// </summary>
	void HandleSwipeDistanceLastFrame(Vector2 value) {
		if (starPointerGameobject.activeSelf)
			starPointerGameobject.SetActive(false);	
	}
}
