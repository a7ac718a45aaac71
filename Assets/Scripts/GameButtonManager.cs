/*
 * Runs the in-game button bar of a map: exit, restart, settings, skip and tutorial-help buttons, a
 * move counter and a three-star rating display. BindButtonDelegates wires the fixed buttons.
 * AddExtraPanels creates the fast-travel shop or tutorial-recap overlay, shows the hiding panel
 * and pauses the game, and each overlay's buttons undo this. HandleEnteredGameState either resumes
 * after an overlay state or starts a fresh map through resetToDefault. Update runs only in
 * GAME_REGULAR and refreshes the counter, the idle-help hint and the stars. A move is counted from
 * GameEvents when a swipe and a charge stopping at a tetra both come before a charge flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class GameButtonManager : ButtonManager
{
    // Player data in easy reach.
    //-------------
    private PlayerData pd;
    //-------------

    // Game Buttons List
    //------------------
    private List<Button> buttonList;
    //------------------

    // Speech bubble attributes.
    //-----------------------
    private GameObject textObject;
    private ParagraphContent bubbleText;
    private bool speechBubbleActivated = false;
    private bool bubbleCreated = false;
    //-----------------------

    // Hiding panel for two more pop-ups: Fast Travel and Tutorial.
    //------------------
    private GameObject gameHidingPanel;
    //------------------

    // Skip panel attributes.
    //------------------------
    private Button skipButton;
    /// <summary>
    /// The live fast-travel shop overlay from AddExtraPanels; the shop panel's exit, skip and
    /// to-shop buttons each destroy it.
    /// </summary>
    private GameObject ftLevelPanel;
    //------------------------

    // Tutorial panel attributes.
    //------------------------------------
    private float timeUntilHelpAnimation = 30f;
    /// <summary>
    /// An absolute Time.time deadline. If it passes with no press or touch, Update starts the help
    /// hint on the tutorial button; each press or touch moves it timeUntilHelpAnimation (30 s)
    /// later.
    /// </summary>
    private float totalTimeUntilHelp;
    private GameObject tutorialPanel;
    private Animator tutorialButtonAnimator;
    /// <summary>
    /// Maps each recap-opener button in the current tutorial panel to its tutorial id. It is
    /// rebuilt on every bind because each panel instance has new buttons.
    /// </summary>
    private Dictionary<GameObject, int> tutorialButtons;
    /// <summary>
    /// Set by a recap-opener click, so that returning from GAME_TUTORIAL_SCREEN reopens the help
    /// panel instead of resuming play.
    /// </summary>
    private bool showTutorialRecap = false;
    private bool helpShown = false;
    private Animator tutorialHandAnimator;
    /// <summary>
    /// True only on star 1000, map 0. While it is set, Update and the overlay close handlers turn
    /// the hand back on after AddExtraPanels has hidden it.
    /// </summary>
    private bool tutorialhandIsShown = false;
    //------------------------------------

    // Swipe counter attributes.
    //-------------------
    private Text swipeCounterText;
    /// <summary>
    /// Moves counted on the current map; compared with optimumSwipeCount for the star rating.
    /// </summary>
    private int playerSwipeCount;
    /// <summary>
    /// Target move count for the current star and map, loaded from the game database in
    /// resetToDefault.
    /// </summary>
    private int optimumSwipeCount;
    private bool chargeMoved = false;
    private bool swipePerformed = false;
    /// <summary>
    /// Set when a move is counted, so Update redraws the counter text once and then clears it.
    /// </summary>
    private bool allowedToCountSwipes = false;
    //-------------------
    
    // Last scroll state
    private float lastTutorialScrollValue;

    // return from overlay screens flag
    private float overlayScreenWaitTime;
    /// <summary>
    /// While true, Update unpauses the game as soon as Time.time passes overlayScreenWaitTime.
    /// </summary>
    private bool returnedFromOtherViews = false;

	private GameObject collectedStarsParent;
	private Image collectedStars1;
	private Image collectedStars2;
	private Image collectedStars3;

    private Button tutorialButton;
    /// <summary>
    /// True on stars 1000 and 1001. It suppresses the idle-help hint, and on those stars star
    /// tracking starts only from map 2.
    /// </summary>
    private bool IsStartingTutorials;

    protected override string CanvasGroupName
    {
        get { return "CG_GameButtons"; }
    }

    /// <summary>
    /// Handlers are attached to the static GameEvents when the object is built, so they receive
    /// events in every state. Only some of them, such as HandleTutorialRecapRequest, check the
    /// current state themselves.
    /// </summary>
    public GameButtonManager()
    {
        GameEvents.SwipeMoved += HandleSwipeMoved;
        GameEvents.SwipePerformed += HandleSwipePerformed;
        GameEvents.ChargeStoppedAtTetra += HandleChargeStoppedAtTetra;
        GameEvents.ChargeFlowPerformed += HandleChargeFlowPerformed;
        GameEvents.RequestTutorialRecap += HandleTutorialRecapRequest;
        GameEvents.GameEnded += HandleGameEnded;
    }

    /// <summary>
    /// Finds each button by child name under canvasGroup. buttonList collects the exit, restart,
    /// settings, skip and tutorial buttons that SetButtonsInteractability toggles, and the tutorial
    /// scroll position starts at 1, the top.
    /// </summary>
    protected override void BindButtonDelegates()
    {
        buttonList = new List<Button>();

		// Exit button.
		Button exitGameButton = canvasGroup.FindDescendantObject("ExitGameButton").GetComponent<Button> ();
		// Map exit is signalled before GameStateManager.ExitStatus runs.
		exitGameButton.onClick.AddListener (() => {
			GameEvents.SignalMapExitRequested();
            GameStateManager.ExitStatus();
		});
        buttonList.Add(exitGameButton);

		// Restart current map button.
		Button restartGameButton = canvasGroup.FindDescendantObject ("RestartButton").GetComponent<Button> ();
		// After the restart signal, the local counter, flags and star display are reset right
		// away.
		restartGameButton.onClick.AddListener (() => {
			GameEvents.SignalMapRestartRequested();
			resetToDefault();
		});
        buttonList.Add(restartGameButton);

		// Game settings
		Button gameSettings = canvasGroup.FindDescendantObject ("GameSettings").GetComponent<Button> ();
		// GAME_OPTIMIZATION is added to gameScreenStates before that state is entered;
		// HandleEnteredGameState removes it again when play resumes from that state.
		gameSettings.onClick.AddListener (() => {
            GameStateManager.gameScreenStates.Add(GameState.GAME_OPTIMIZATION);
			GameStateManager.EnterNewState(GameState.GAME_OPTIMIZATION);
		});
        buttonList.Add(gameSettings);

        // ONLY necessary to find the hiding panel in canvas group. No button will be detected in this pane.
        gameHidingPanel = canvasGroup.FindDescendantObject("hidePanel");

        // Skip Button.
        skipButton = canvasGroup.FindDescendantObject("SkipButton").GetComponent<Button>();
        // Each click makes a new shop panel instance. BindShopPanelButtons must follow creation
        // because it finds the panel's buttons by name under canvasGroup.
        skipButton.onClick.AddListener(() =>
        {
            ftLevelPanel = AddExtraPanels(GameConstants.INGAME_SHOP_PANEL_PREFAB, PanelTypes.SHOP_PANEL);
            BindShopPanelButtons();
        });
        buttonList.Add(skipButton);

        // Tutorial help button.
        tutorialButton = canvasGroup.FindDescendantObject("TutorialButton").GetComponent<Button>();
        // showTutorialRecap is cleared after the panel is bound, so an earlier recap click cannot
        // reopen the panel a second time on the next return from the tutorial screen.
        tutorialButton.onClick.AddListener(() =>
        {
            GameEvents.SignalNavigationEvent("tutorial_helpper_open");
            tutorialPanel = AddExtraPanels(GameConstants.TUTORIAL_HELP_PANEL_NAME, PanelTypes.TUTORIAL_PANEL);
            BindTutorialButtons();

            showTutorialRecap = false;
        });
        buttonList.Add(tutorialButton);

        // Drives the "IsHelpNeeded" idle hint that Update turns on and off.
        tutorialButtonAnimator = tutorialButton.GetComponent<Animator>();

        // Swipe counter text.
        swipeCounterText = canvasGroup.FindDescendantObject("swipeCounter").GetComponent<Text>();
        // Looked up again in resetToDefault together with its three star images.
        collectedStarsParent = canvasGroup.FindDescendantObject("CollectableStars");

        lastTutorialScrollValue = 1.0f;
    }

    /// <summary>
    /// Loads the prefab from Resources, instantiates it under the canvas group and lays it out by
    /// type. It then resets scale, shows the hiding panel, pauses the game and hides the tutorial
    /// hand. The caller owns the returned panel and must destroy it and hide the hiding panel
    /// again. Shop example: stretched to the parent with insets of 336 left and right and 189 top
    /// and bottom, so a 1920x1080 parent gives a 1248x702 panel.
    /// </summary>
    private GameObject AddExtraPanels(string prefabPath, PanelTypes type)
    {
        GameObject panelPrefab = Resources.Load(prefabPath) as GameObject;
        GameObject newLevelPanel = GameObject.Instantiate(panelPrefab);

        RectTransform newPanelTransform = newLevelPanel.GetComponent<RectTransform>();
        // SetParent keeps the world position by default, which can change local scale and depth;
        // this is why scale is reset to one and local z is zeroed below.
        newPanelTransform.SetParent(canvasGroup.GetComponent<RectTransform>());
        if (type.Equals(PanelTypes.TUTORIAL_PANEL))
        {
            // what follows a big hack for mobile screens
            newPanelTransform.anchorMin = new Vector2(0.5f, 0f);
            newPanelTransform.anchorMax = new Vector2(0.5f, 1.0f);
            newPanelTransform.offsetMax = new Vector2(600f, 0f);
            newPanelTransform.offsetMin = new Vector2(0f, 0f);
            Vector3 xyzCoordinates = newPanelTransform.localPosition;
            xyzCoordinates.x = 0;
            xyzCoordinates.z = 0;
            newPanelTransform.localPosition = xyzCoordinates;
        }
        else if (type.Equals(PanelTypes.SHOP_PANEL))
        {

            newPanelTransform.anchorMin = Vector2.zero;
            newPanelTransform.anchorMax = new Vector2(1.0f, 1.0f);
            newPanelTransform.offsetMax = new Vector2(-336f, -189f);
            newPanelTransform.offsetMin = new Vector2(336f, 189f);
            Vector3 xyzCoordinates = newPanelTransform.localPosition;
            xyzCoordinates.z = 0;
            newPanelTransform.localPosition = xyzCoordinates;
        }
        newPanelTransform.localScale = Vector3.one;
        // The game stays paused until a close handler or the Update wait unpauses it.
        gameHidingPanel.SetActive(true);
        GameEvents.SignalGamePaused(true);

		// The hand would show through the overlay; close handlers reactivate it when
		// tutorialhandIsShown is set.
		if (canvasGroup.FindDescendantObject("tutorialHand").activeSelf) {
			canvasGroup.FindDescendantObject ("tutorialHand").SetActive (false);
		}

        return newLevelPanel;
    }

    /// <summary>
    /// Binds the buttons of the current ftLevelPanel, so it must run right after AddExtraPanels
    /// creates it. Each button destroys the panel and hides the hiding panel. Only the exit button
    /// unpauses the game. The skip buttons signal a level skip for one or two stars and use up a
    /// fast travel of that kind. The to-shop button enters SHOP_VIEW, and HandleEnteredGameState
    /// reopens this panel on the way back.
    /// </summary>
    private void BindShopPanelButtons()
    {
        // Exit shop.
        GameObject btnExitShop = canvasGroup.FindDescendantObject("exitPanel");
        btnExitShop.GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(ftLevelPanel);
            gameHidingPanel.SetActive(false);
			if (tutorialhandIsShown) {
				canvasGroup.FindDescendantObject ("tutorialHand").SetActive (true);
			}
            GameEvents.SignalGamePaused(false);
        });

        Button skip1Button = canvasGroup.FindDescendantObject("oneStarFT").GetComponent<Button>();
        skip1Button.onClick.AddListener(() =>
        {
            Destroy(ftLevelPanel);
			gameHidingPanel.SetActive (false);
            GameEvents.SignalLevelSkip(1);
            GameEvents.SignalConsumeFastTravel(1);
        });

        Button skip2Button = canvasGroup.FindDescendantObject("twoStarFT").GetComponent<Button>();
        skip2Button.onClick.AddListener(() =>
        {
            Destroy(ftLevelPanel);
			gameHidingPanel.SetActive (false);
            GameEvents.SignalLevelSkip(2);
            GameEvents.SignalConsumeFastTravel(2);
        });

        Button toShopButton = canvasGroup.FindDescendantObject("ToShopView").GetComponent<Button>();
        toShopButton.onClick.AddListener(() =>
        {
            Destroy(ftLevelPanel);
            gameHidingPanel.SetActive(false);
            GameStateManager.EnterNewState(GameState.SHOP_VIEW);
        });

		// Without an internet connection the to-shop button is disabled, and its label takes the
		// button's disabled colour instead of its normal colour.
		toShopButton.enabled = GameConstants.INTERNETCONNECTION_ENABLED;
		if (!GameConstants.INTERNETCONNECTION_ENABLED) {
			toShopButton.GetComponentInChildren<Text> ().color = toShopButton.colors.disabledColor;
		} else {
			toShopButton.GetComponentInChildren<Text> ().color = toShopButton.colors.normalColor;
		}

        Text oneStarText = canvasGroup.FindDescendantObject("ft1").GetComponentInChildren<Text>();
        Text twoStarText = canvasGroup.FindDescendantObject("ft2").GetComponentInChildren<Text>();
        CheckStarBuyStatus(skip1Button, oneStarText, skip2Button, twoStarText);
    }

    /// <summary>
    /// Reloads fast-travel counts from player data first so the buttons match what is stored. A
    /// button is interactable and outlined only when its count is nonzero. For example, 0 one-star
    /// and 3 two-star travels give a dead "x0" one-star button and a live "x3" two-star button.
    /// </summary>
    private void CheckStarBuyStatus(Button btnOneStar, Text oneStarText, Button btnTwoStar, Text twoStarText)
    {
        pd.LoadFastTravels();

        btnOneStar.interactable = pd.GetOneStarFT() != 0;
        btnOneStar.gameObject.GetComponent<Outline>().enabled = btnOneStar.interactable;
        oneStarText.text = "x" + pd.GetOneStarFT();

        btnTwoStar.interactable = pd.GetTwoStarFT() != 0;
        btnTwoStar.gameObject.GetComponent<Outline>().enabled = btnTwoStar.interactable;
        twoStarText.text = "x" + pd.GetTwoStarFT();
    }

    /// <summary>
    /// Binds the current tutorialPanel by name lookups under canvasGroup. It restores the last
    /// scroll position. Each opener sets showTutorialRecap and signals a recap request with its id;
    /// HandleTutorialRecapRequest then enters GAME_TUTORIAL_SCREEN.
    /// </summary>
    private void BindTutorialButtons()
    {
        // Exit from tutorial button.
        GameObject btnExitManual = canvasGroup.FindDescendantObject(GameConstants.GO_BACK_BUTTON_NAME);
        btnExitManual.GetComponent<Button>().onClick.AddListener(() =>
        {
            GameEvents.SignalNavigationEvent("tutorial_helpper_close");
            Destroy(tutorialPanel);
            gameHidingPanel.SetActive(false);
            // Closing does not unpause at once: Update unpauses only after this one-second
            // deadline has passed.
            returnedFromOtherViews = true;
            overlayScreenWaitTime = Time.time + 1.0f;

			if (tutorialhandIsShown) {
				canvasGroup.FindDescendantObject (GameConstants.TUTORIAL_HAND_NAME).SetActive (true);
			}
        });

        // Scroll bar last state value.
        GameObject tutorialScrollbar = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_SCROLLBAR_NAME);
        // Every scroll change is stored, so the next panel instance opens at the same spot;
        // resetToDefault puts it back to the top for a new map.
        tutorialScrollbar.GetComponent<Scrollbar>().onValueChanged.AddListener((float value) =>
            {
                lastTutorialScrollValue = value;
            });

        GameObject tutorialScrollView = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_SCROLL_VIEW_NAME);
        tutorialScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = lastTutorialScrollValue;

        // Tutorial BM
        GameObject tutorialStateBMButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_BM_OPENER);
        tutorialStateBMButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_BM);
            });

        // Tutorial RT
        GameObject tutorialStateRTButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_RT_OPENER);
        tutorialStateRTButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_RT);
            });

        // Tutorial SMC
        GameObject tutorialStateSMCButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_SMC_OPENER);
        tutorialStateSMCButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_SMC);
            });

        // Tutorial MCS
        GameObject tutorialStateMCSButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_MCS_OPENER);
        tutorialStateMCSButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_MCS);
            });

        // Tutorial MCP
        GameObject tutorialStateMCPButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_MCP_OPENER);
        tutorialStateMCPButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_MCP);
            });

        // Tutorial MT
        GameObject tutorialStateMTButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_MT_OPENER);
        tutorialStateMTButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_MT);
            });

        // Tutorial WT
        GameObject tutorialStateWTButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_WT_OPENER);
        tutorialStateWTButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_WT);
            });

        // Tutorial PT
        GameObject tutorialStatePTButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_PT_OPENER);
        tutorialStatePTButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_PT);
            });

        // Tutorial AT
        GameObject tutorialStateATButton = canvasGroup.FindDescendantObject(GameConstants.TUTORIAL_AT_OPENER);
        tutorialStateATButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                showTutorialRecap = true;
                GameEvents.SignalTutorialRecapRequest(GameConstants.TUTORIAL_AT);
            });

        // Tutorial buttons setup for 'locked' features.
        tutorialButtons = new Dictionary<GameObject, int>
        {
            { tutorialStateBMButton, GameConstants.TUTORIAL_BM },
            { tutorialStateRTButton, GameConstants.TUTORIAL_RT },
            { tutorialStateSMCButton, GameConstants.TUTORIAL_SMC },
            { tutorialStateMCSButton, GameConstants.TUTORIAL_MCS },
            { tutorialStateMCPButton, GameConstants.TUTORIAL_MCP },
            { tutorialStateMTButton, GameConstants.TUTORIAL_MT },
            { tutorialStateWTButton, GameConstants.TUTORIAL_WT },
            { tutorialStatePTButton, GameConstants.TUTORIAL_PT },
            { tutorialStateATButton, GameConstants.TUTORIAL_AT },
        };
        foreach (var item in tutorialButtons)
        {
            // Tutorial buttons are disabled and the labels are blackened out if feature is locked.
            item.Key.GetComponent<Button>().enabled = pd.seenTutorials.Contains(item.Value) || (item.Value == GameConstants.TUTORIAL_BM || item.Value == GameConstants.TUTORIAL_RT);

            item.Key.GetComponentInChildren<Image>().color = item.Key.GetComponent<Button>().enabled ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 0, 255);

            // Tutorial headers are hidden and replaced by text mark '???'
            item.Key.GetComponentInChildren<Text>().text = item.Key.GetComponent<Button>().enabled ? GameConstants.STAR_TUTORIAL_NAME[item.Value] : GameConstants.STAR_TUTORIAL_NAME[GameConstants.LOCKED_TUTORIAL];
        }
    }

    /// <summary>
    /// Sets up the state for a fresh map. The count and move flags are cleared, the optimum is
    /// loaded for the current star and map, and the counter text is set. The scroll is reset to the
    /// top, and all three star images are set to golden. The star parent is reactivated because
    /// HandleGameEnded hides it. It reads pd, so pd must be assigned first, as
    /// HandleEnteredGameState does before calling it.
    /// </summary>
    private void resetToDefault()
    {
        playerSwipeCount = 0;
        chargeMoved = swipePerformed = false;
        // A map entered with no tutorial screen is a starting tutorial only on the tutorial stars.
        IsStartingTutorials = pd.currentStarIndex == 1000 || pd.currentStarIndex == 1001;
        // Reports a count of zero for the new or restarted map.
        GameEvents.SignalMapSwipeCount(0);
        optimumSwipeCount = WorldScript.instance.gameDatabase.LoadOptimumSwipeForMap(pd.currentStarIndex, pd.currentMapInStar);
        swipeCounterText.text = "moves used\n" + playerSwipeCount;

        // Make sure the tutorial scroll view is shown from top.
        lastTutorialScrollValue = 1.0f;
        speechBubbleActivated = false;

		collectedStarsParent = canvasGroup.FindDescendantObject("CollectableStars");
		collectedStars1 = collectedStarsParent.FindDescendantObject ("star1").GetComponent<Image> ();
		collectedStars2 = collectedStarsParent.FindDescendantObject ("star2").GetComponent<Image> ();
		collectedStars3 = collectedStarsParent.FindDescendantObject ("star3").GetComponent<Image> ();
        collectedStars1.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
        collectedStars2.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
        collectedStars3.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;

		if (!collectedStarsParent.activeSelf) {
			collectedStarsParent.SetActive (true);
		}
    }

    /// <summary>
    /// Runs only in GAME_REGULAR. The pending unpause is checked before the pause test below; in
    /// the other order, the paused game would return early and never reach its own unpause.
    /// </summary>
    public void Update()
    {
        if (GameStateManager.currentState != GameState.GAME_REGULAR)
            return;

        // This requires a full second before receiving touch inputs after the overlay screen was closed.
        if (returnedFromOtherViews && Time.time > overlayScreenWaitTime)
        {
            GameEvents.SignalGamePaused(false);
            returnedFromOtherViews = false;
        }

        if (WorldScript.instance.playerData.IsGamePaused()) {
            return;
        }

        if (allowedToCountSwipes)
        {
            // Counts up to 999999999 are shown as a number; anything higher shows a fixed message
            // instead.
            if (playerSwipeCount < 999999999)
            {
                swipeCounterText.text = "moves used\n" + playerSwipeCount;
            }
            else
            {
                swipeCounterText.text = "too many\nmoves used";
            }

            allowedToCountSwipes = false;
        }

        // For example, entering play at time 100 sets the deadline to 130. With no input until
        // then, the hint starts at 130, and a touch at 131 stops it and moves the deadline to 161.
        if (!IsStartingTutorials && !helpShown && Time.time > totalTimeUntilHelp)
        {
            tutorialButtonAnimator.SetBool("IsHelpNeeded", true);
            helpShown = true;

        }

        if (!IsStartingTutorials)
        {
            // GetMouseButtonDown is true only in the frame of the press, but touchCount stays
            // above zero for as long as a finger is held, so a held touch keeps pushing the
            // deadline back.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                tutorialButtonAnimator.SetBool("IsHelpNeeded", false);

                helpShown = false;

                totalTimeUntilHelp = Time.time + timeUntilHelpAnimation;
            }
        }

		// The hand is reactivated every unpaused frame. The pause check above keeps it hidden
		// while an overlay has paused the game.
		if (tutorialhandIsShown) {
			canvasGroup.FindDescendantObject ("tutorialHand").SetActive (true);
		}

        // Stars are tracked everywhere except maps 0 and 1 of the starting tutorial stars.
        if (!IsStartingTutorials)
        {
            TrackCollectedStars();
        }
        else
        {
            if (pd.currentMapInStar > 1)
            {
                TrackCollectedStars();
            }
        }
    }

	/// <summary>
	/// With an optimum of 10: counts 0 to 9 show three golden stars. Counts 10 to 13 show two,
	/// because 10+1 &gt; 10 and 13 &lt;= 13. Count 14 and above shows one, because 14+1 &gt; 13 and
	/// 14 &gt; 13 skips the first branch.
	/// </summary>
	private void TrackCollectedStars() {
		if (playerSwipeCount + 1 > optimumSwipeCount && playerSwipeCount <= optimumSwipeCount + 3) {
			collectedStars1.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
			collectedStars2.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
			collectedStars3.sprite = collectedStarsParent.GetComponent<StarsCollection>().starPlaceHolder;
        }
        else if (playerSwipeCount + 1 > optimumSwipeCount + 3) {
			collectedStars1.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
			collectedStars2.sprite = collectedStarsParent.GetComponent<StarsCollection>().starPlaceHolder;
			collectedStars3.sprite = collectedStarsParent.GetComponent<StarsCollection>().starPlaceHolder;
        }
        else 
        {
			collectedStars1.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
			collectedStars2.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
			collectedStars3.sprite = collectedStarsParent.GetComponent<StarsCollection>().goldenStar;
        }
    }

    /// <summary>
    /// Switches the Button components' enabled flag for every button in buttonList, not their
    /// interactable flag.
    /// </summary>
    private void SetButtonsInteractability(bool value)
    {
        foreach (Button btn in buttonList)
        {
            btn.enabled = value;
        }
    }

    /// <summary>
    /// Acts only on entering GAME_REGULAR in adventure mode. Coming from a state in
    /// allowedForShowingTutorial, it resumes: the shop is reopened after SHOP_VIEW, and the recap
    /// is reopened or play resumed after the tutorial screen. Any other previous state gets
    /// resetToDefault. Button visibility, the help timer and the tutorial hand are then set.
    /// Separately, entering the tutorial screen closes the recap overlay, and leaving GAME_REGULAR
    /// reports the swipe count.
    /// </summary>
    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        bool gameStateActive = newState == GameState.GAME_REGULAR && GameStateManager.InAdventureMode;
        if (gameStateActive)
        {
            // Player data is fetched again on each entry into play before anything below reads it.
            pd = WorldScript.instance.playerData;

            if (GameStateManager.allowedForShowingTutorial.Contains(oldState))
            {
                if (oldState == GameState.SHOP_VIEW)
                {
                    ftLevelPanel = AddExtraPanels(GameConstants.INGAME_SHOP_PANEL_PREFAB, PanelTypes.SHOP_PANEL);
                    BindShopPanelButtons();
                }
                else if (oldState == GameState.GAME_TUTORIAL_SCREEN)
                {
                    if (showTutorialRecap)
                    {
						GameEvents.SignalGamePaused (true);
                        tutorialPanel = AddExtraPanels(GameConstants.TUTORIAL_HELP_PANEL_NAME, PanelTypes.TUTORIAL_PANEL);
                        BindTutorialButtons();

                        showTutorialRecap = false;
                    }
                    else
                    {
                        // don't show menu when starting tutorials
                        IsStartingTutorials = pd.currentStarIndex == 1000 || pd.currentStarIndex == 1001;
                        returnedFromOtherViews = true;
                    }

                    // The complimentary packs are granted when tutorial 1003 has been seen and
                    // star 7 is unsolved. GameConstants.HAS_GOT_COMPLIMENTARY_FT is set first, so
                    // they are granted only once while that static flag stays set.
                    if (WorldScript.instance.playerData.seenTutorials.Contains(1003) && !GameConstants.HAS_GOT_COMPLIMENTARY_FT && !pd.IsStarSolved(7))
                    {
                        GameConstants.HAS_GOT_COMPLIMENTARY_FT = true;
                        Debug.Log("Complimentary fast travels");
                        pd.SaveFastTravelsToDatabase(true);
                        pd.AddFastTravelsBought("1_star_1_pack", 1);
                        pd.AddFastTravelsBought("2_star_1_pack", 1);
                    }
                }
                else if (oldState == GameState.GAME_OPTIMIZATION)
                {
                    GameStateManager.gameScreenStates.Remove(GameState.GAME_OPTIMIZATION);
                }

                // Tutorial scene start has issues with return status from other overlay states.
                if (tutorialPanel != null)
                {
                    // A panel that is still open keeps the flag false, so the game stays paused
                    // until its own close button runs. The tutorial panel is checked before the
                    // shop panel.
                    returnedFromOtherViews = !tutorialPanel.activeSelf;
                }
                else if (ftLevelPanel != null)
                {
                    returnedFromOtherViews = !ftLevelPanel.activeSelf;
                }

                overlayScreenWaitTime = Time.time + 1.0f;
            }
            else
            {
                resetToDefault();
            }

			if (!collectedStarsParent.activeSelf) {
				collectedStarsParent.SetActive (true);
			}

            // On the tutorial stars, the skip and tutorial buttons are hidden. Elsewhere, skip
            // shows only when bypass tickets are available and the internet is enabled.
            if (pd.currentStarIndex != 1000 && pd.currentStarIndex != 1001)
            {
                if (pd.CheckByPassTickets())
                {
                    skipButton.gameObject.SetActive(GameConstants.INTERNETCONNECTION_ENABLED);
                }
                else
                {
                    skipButton.gameObject.SetActive(false);
                }
                tutorialButton.gameObject.SetActive(true);
            }
            else
            {
                skipButton.gameObject.SetActive(false);
                tutorialButton.gameObject.SetActive(false);
            }

            // The idle-help countdown restarts on every entry into play, whether fresh or resumed.
            totalTimeUntilHelp = Time.time + timeUntilHelpAnimation;
            helpShown = false;

            // The hand and its animator are used only on star 1000, map 0; everywhere else the
            // hand object is switched off.
            if (pd.currentStarIndex == 1000 && pd.currentMapInStar == 0)
            {
                tutorialhandIsShown = true;
                tutorialHandAnimator = canvasGroup.FindDescendantObject("tutorialHand").GetComponent<Animator>();
            }
            else
            {
                tutorialhandIsShown = false;
                canvasGroup.FindDescendantObject("tutorialHand").SetActive(false);
            }
        }

        // Close the 'tutorial recap' overlay on return to scene.
        if (newState == GameState.GAME_TUTORIAL_SCREEN && tutorialPanel != null)
        {
            gameHidingPanel.SetActive(false);
            Destroy(tutorialPanel);
        }

        // The count is reported whenever play is left, except for settings, which returns to the
        // same map.
        if (oldState == GameState.GAME_REGULAR && newState != GameState.GAME_OPTIMIZATION)
        {
            GameEvents.SignalMapSwipeCount(playerSwipeCount);
        }
    }

    /// <summary>
    /// After a fresh entry into play in adventure mode, decides whether to open the tutorial
    /// screen. An id of 0 opens nothing. Ids 1 to 6 always open it. Ids above 6 open it only while
    /// the next map in the current star is unsolved. For example, 3 opens the screen, and 8 opens
    /// it only if IsSolved(star, map+1) is false.
    /// </summary>
    protected override void HandlePostGameStateTransition(GameState oldState, GameState newState)
    {
        if (newState == GameState.GAME_REGULAR && !GameStateManager.allowedForShowingTutorial.Contains(oldState)
            && GameStateManager.InAdventureMode)
        {
            int tutorialToShow = pd.TutorialToShow();
            if (tutorialToShow > 6)
            {
                if (!pd.IsSolved(pd.currentStarIndex, pd.currentMapInStar + 1))
                {
                    GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
                }
            }
            else if (tutorialToShow != 0)
            {
                GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
            }
        }
    }

    private void HandleSwipeMoved(bool moving, Direction direction)
    {
        if (GameStateManager.currentState != GameState.GAME_REGULAR)
            return;
    }

    private void HandleSwipePerformed(Direction direction)
    {
        // Set in any game state; it only counts once HandleChargeFlowPerformed also sees
        // chargeMoved.
        swipePerformed = true;
    }

    private void HandleChargeStoppedAtTetra(Charge charge, Tetra tetra)
    {
        chargeMoved = true;
    }

    /// <summary>
    /// A move counts only when a swipe and a charge stop at a tetra both came before this flow.
    /// Either one alone leaves the count unchanged, and both flags are cleared after every flow, so one
    /// flow adds at most one move.
    /// </summary>
    private void HandleChargeFlowPerformed()
    {
        if (chargeMoved && swipePerformed)
        {
            allowedToCountSwipes = true;
            // The counter text is not changed here; Update redraws it on its next run in
            // GAME_REGULAR.
            playerSwipeCount++;
        }
        chargeMoved = false;
        swipePerformed = false;
    }


	/// <summary>
	/// Hides the star display when a game ends; resetToDefault and HandleEnteredGameState show it
	/// again.
	/// </summary>
	private void HandleGameEnded (GameOverStatus gameOverStatus, bool isLevelSkipped) {
		collectedStarsParent.SetActive (false);
	}

    /// <summary>
    /// Recap requests are honoured only during play. Entering the tutorial screen closes the recap
    /// panel in HandleEnteredGameState, and showTutorialRecap reopens it on the way back.
    /// </summary>
    private void HandleTutorialRecapRequest(int tutorialToShow)
    {
        if (GameStateManager.currentState != GameState.GAME_REGULAR)
            return;

        GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
    }
}
