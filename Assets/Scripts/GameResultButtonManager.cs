/*
 * Shows the end-of-level result screen and then closes it, driven each frame by a small phase
 * counter. When the game enters GAME_OVER, HandleEnteredGameState builds the view from a prefab,
 * works out the star rating and starts phase 1. Update then walks the phases through
 * ShowGameResult: after a short delay a won level plays its victory animation and counts the moves
 * up on screen, while a lost level goes straight to its loss animation. A tap can jump to the
 * finished screen through ShowResultInstantly, and CloseAndExit reports the outcome to
 * GameStateManager. Leaving GAME_OVER calls ResetToDefault, which destroys the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameResultButtonManager : ButtonManager
{
    private PlayerData playerData;

    private GameObject resultViewObject;
    private GameObject fbShareProgress;
    private Animator resultViewAnimator;
    private Text movesCounterText;
 

    private bool starSolved; //Om stjärnan är löst eller inte
    private bool gameWon; //Om banan är löst eller inte
    private bool portalIsOpen; //Om portalen har åkts igenom i denna bana

    private bool exitingAllowed; //Är nivån klar och man kan avsluta genom att trycka någonstans?

    /// <summary>
    /// Phase counter: 0 idle, 1 waiting before the result animation, 2 counting moves, 4 waiting
    /// for phaseEndTime before closing, 5 closed; Update acts on none of its phase checks once it
    /// reaches 5.
    /// </summary>
    private int resultPhase;
    private float animationLength;
    private float phaseEndTime;
    public int starsFromLevel = 0;

    private float totalMapMoves;
    private int movesCounter;
    private float timeCountMoves;

    private bool levelSkipRequested;

    /// <summary>
    /// Sets how many frames pass per counted move; starts at 6 and is only lowered while counting,
    /// until ResetToDefault restores it.
    /// </summary>
    private float countStepDivisor = 6;

    private bool IsTutorialLevel;

    /// <summary>
    /// Konstruktorn
    /// </summary>
    public GameResultButtonManager()
    {
        // The handlers are attached to static GameEvents here, so they are live for the whole life
        // of the object; portalIsOpen is not touched by ResetToDefault and keeps its value until
        // the next PortalOpen event.
        resultPhase = 0;
        movesCounter = 0;
        timeCountMoves = 0;
        exitingAllowed = false;
        portalIsOpen = false;
        levelSkipRequested = false;
        GameEvents.PortalOpen += new BooleanHandler(HandlePortalOpen);
        GameEvents.LevelSkipped += new IntHandler(HandleLevelSkipRequest);
    }

    protected override string CanvasGroupName
    {
        get
        {
            return "CG_GameResult";
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // On the first tutorial maps (map index 0 or 1) the normal phases run only until
        // phaseEndTime passes; after that the screen is forced to its final state and any tap or
        // touch closes it.
        if (GameStateManager.currentState == GameState.GAME_OVER)
        {
            if (IsTutorialLevel && playerData.currentMapInStar < 2 && Time.time > phaseEndTime)
            {
                if(resultPhase < 4)
                {
                    ShowResultInstantly();
                }

                if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
                {
                    CloseAndExit();
                }
            }
            else
            {

                // Phases 1 to 3 advance by timer inside ShowGameResult; phase 4 only waits for
                // phaseEndTime before closing.
                if (resultPhase > 0 && resultPhase < 4)
                {
                    ShowGameResult();
                }

                // exitingAllowed is only set by the win path in phase 1, so on a lost level taps
                // are ignored and the screen closes on its timer.
                if (exitingAllowed)
                {
                    if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
                    {
                        if (resultPhase != 4)
                        {
                            ShowResultInstantly();
                        }
                    }
                }

                if (resultPhase.Equals(4) && Time.time > phaseEndTime)
                {
                    CloseAndExit();
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame while the phase is 1 to 3. Each step waits for phaseEndTime, which the step
    /// before it pushed forward.
    /// </summary>
    private void ShowGameResult() //Skärmen för Game result, som träder in i olika steg?
    {
        if (gameWon == true) //Om banan blev löst
        {
            // Phase 1 waits for the 1.5 second delay set in HandleEnteredGameState.
            if (resultPhase.Equals(1) && Time.time > phaseEndTime)
            {
                GameEvents.SignalVictoryScreenWinStarted();
                exitingAllowed = true;
                ExtensionMethods.FindDescendantObject(resultViewObject, "portalText").SetActive(CheckPortalStatus());
                resultViewAnimator.SetBool("gameWon", true);
                SetEndTimeFromAnimation(resultViewAnimator, "ShowVictoryView", 0.25f);
                resultPhase = 2;
            }

            if (resultPhase.Equals(2) && Time.time > phaseEndTime)
            {
                
                resultViewAnimator.SetBool("showStars", true);
                
                // A skipped level shows no count and closes two seconds later.
                if (levelSkipRequested)
                {
                    movesCounterText.text = "<i>Fast Traveled</i>";
                    phaseEndTime = Time.time + 2;
                    resultPhase = 4;
                }
                else if (movesCounter < playerData.GetSwipeCount())
                {
                    // The divisor drops as the displayed count grows, so long counts finish
                    // sooner. Worked beat: with a divisor of 6 the count rises when timeCountMoves
                    // is a multiple of 12; with 4, every 8 frames; with 2, every 4; with 1, every
                    // 2.
                    if (movesCounter > 300)
                    {
                        countStepDivisor = 0.25f;
                    }
                    else if (movesCounter > 200)
                    {
                        countStepDivisor = 0.5f;
                    }
                    else if (movesCounter > 100)
                    {
                        countStepDivisor = 1;
                    }
                    else if (movesCounter > 60)
                    {
                        countStepDivisor = 2;
                    }
                    else if (movesCounter > 20)
                    {
                        countStepDivisor = 4;
                    }
                                      
                    // timeCountMoves is a whole-number float, so (t/2)%countStepDivisor is exactly 0
                    // on a regular beat. With a divisor of 0.25 or 0.5 every frame matches.
                    if ((timeCountMoves / 2) % countStepDivisor == 0)
                    {
                        // The text shows the value before the increment, so the final value is
                        // written by the else branch below.
                        movesCounterText.text = movesCounter.ToString();
                        movesCounter += 1;
                    }
                    timeCountMoves = timeCountMoves + 1;
                }                
                else
                {
                    // Once the counter has reached GetSwipeCount, the exact total is shown and the
                    // screen waits two seconds before closing.
                    movesCounterText.text = movesCounter.ToString();
                    phaseEndTime = Time.time + 2;
                    resultPhase = 4;
                }
            }
        }
        else //Om banan inte blev löst
        {
            // A lost level does not wait for phaseEndTime: it goes from phase 1 to phase 4 on the
            // first call, and the close time becomes the end of ShowLossView plus one second.
            resultViewAnimator.SetBool("gameLost", true);
            SetEndTimeFromAnimation(resultViewAnimator, "ShowLossView", 1);
            resultPhase = 4;
        }
    }

    /// <summary>
    /// True only when the star is solved, the portal has not been taken, and the current map is the
    /// last in its star; for a star with 5 maps that is map index 4.
    /// </summary>
    private bool CheckPortalStatus()
    {
        return starSolved && !portalIsOpen && playerData.currentMapInStar == WorldScript.instance.gameDatabase.MapCountInStar(playerData.currentStarIndex) - 1;
    }

    // sets phaseEndTime to the moment the named animation clip ends, plus addTime
    private void SetEndTimeFromAnimation(Animator animator, string clipName, float addTime)
    {
        RuntimeAnimatorController ac = animator.runtimeAnimatorController;
        // If no clip has that name, phaseEndTime keeps its old value.
        for (int i = 0; i < ac.animationClips.Length; i++)
        {
            if (ac.animationClips[i].name == clipName)
            {
                // Every matching clip overwrites the result, so if two clips share the name the
                // later one wins.
                phaseEndTime = Time.time + ac.animationClips[i].length + addTime;
            }                
        }
    }

    /// <summary>
    /// Jumps to the finished screen: turns on every result element, shows the full swipe count, and
    /// sets phase 4, so Update closes the screen when the ShowAllInstantly clip ends. The hint text
    /// is only shown for star index 1000 or 1001.
    /// </summary>
    private void ShowResultInstantly()
    {
        ExtensionMethods.FindDescendantObject(resultViewObject, "blackScreen").SetActive(true);
        ExtensionMethods.FindDescendantObject(resultViewObject, "winText").SetActive(true);
        ExtensionMethods.FindDescendantObject(resultViewObject, "portalText").SetActive(CheckPortalStatus());
        ExtensionMethods.FindDescendantObject(resultViewObject, "StarCollection").SetActive(true);
        ExtensionMethods.FindDescendantObject(resultViewObject, "moveCounter").SetActive(true);
        if (playerData.currentStarIndex == 1000 || playerData.currentStarIndex == 1001)
        {
            ExtensionMethods.FindDescendantObject(resultViewObject, "tappingText").SetActive(true);
        }

        movesCounterText.text = playerData.GetSwipeCount().ToString();

        resultViewAnimator.SetBool("instantShow", true);
        SetEndTimeFromAnimation(resultViewAnimator, "ShowAllInstantly", 0);

        resultPhase = 4;
    }

    private void CloseAndExit()
    {
        if (gameWon == true)
        {
            GameStateManager.ReceiveStateMessage(GameStateMessage.GAME_WON);
        }
        else
        {
            GameStateManager.ReceiveStateMessage(GameStateMessage.GAME_OVER);
        }

        if (playerData.currentStarIndex != 1000 && playerData.currentStarIndex != 1001)
        {
            Debug.Log("Exiting game");
            GameEvents.SignalGamePaused(false);
        }
        // Phase 5 matches none of Update's phase checks, so the non-tutorial path does not call
        // this again.
        resultPhase = 5;
    }


    /// <summary>
    /// Runs on every state change other than entering GAME_OVER, clearing per-level counters and
    /// the skip request before the next result screen.
    /// </summary>
    public void ResetToDefault()
    {      
        exitingAllowed = false;       
        levelSkipRequested = false;

        resultPhase = 0;
        movesCounter = 0;
        timeCountMoves = 0;
        countStepDivisor = 6;
        starsFromLevel = 0;
        Destroy(this.resultViewObject);
    }

    /// <summary>
    /// Needs resultViewObject, playerData and gameWon to be set first; the move counter text is
    /// searched from canvasGroup, not from the result view.
    /// </summary>
    private void CreateGameResultScreen()
    {
        starSolved = playerData.IsCurrentStarSolved();
        totalMapMoves = playerData.GetSwipeCount();
        IsTutorialLevel = (playerData.currentStarIndex == 1000 || playerData.currentStarIndex == 1001);


        resultViewAnimator = resultViewObject.GetComponent<Animator>();
        movesCounterText = ExtensionMethods.FindDescendantObject(ExtensionMethods.FindDescendantObject(canvasGroup, "moveCounter"), "counter").GetComponent<Text>();

        CheckStarStatus();
    }

    /// <summary>
    /// Only a won, non-tutorial level reports stars and hides star images; for a lost level
    /// starsFromLevel stays at whatever it held before.
    /// </summary>
    private void CheckStarStatus()
    {
        int optimumNumberOfMoves = WorldScript.instance.gameDatabase.LoadOptimumSwipeForMap(playerData.currentStarIndex, playerData.currentMapInStar);

        GameObject starGroup = ExtensionMethods.FindDescendantObject(resultViewObject, "starHollow");
        GameObject starGroup2 = ExtensionMethods.FindDescendantObject(resultViewObject, "starHollow2");
        GameObject starGroup3 = ExtensionMethods.FindDescendantObject(resultViewObject, "starHollow3");


        if(gameWon)
        {
            if (IsTutorialLevel)
            {
                // Tutorial levels always get three stars and skip the star images and the
                // StarsCollected event below.
                starsFromLevel = 3;
            }
            else
            {
                // A skipped level keeps the star count that HandleLevelSkipRequest stored.
                // Otherwise, with an optimum of 10: 10 or fewer swipes gives 3 stars, 11 to 13
                // gives 2, and 14 or more gives 1.
                if (!levelSkipRequested)
                {                
                    // värde bestäms här
                    if (playerData.GetSwipeCount() <= optimumNumberOfMoves)
                    {
                        starsFromLevel = 3;
                    }
                    else if(playerData.GetSwipeCount() > optimumNumberOfMoves && playerData.GetSwipeCount() <= optimumNumberOfMoves + 3)
                    {
                        starsFromLevel = 2;
                    }
                    else
                    {
                        starsFromLevel = 1;
                    }
               
                  
                }

                // All three full stars start visible; each case hides the ones above the count,
                // and 3 or any other value leaves them all showing.
                switch (starsFromLevel)
                {
                    case 0:

                        ExtensionMethods.FindDescendantObject(starGroup, "starFull").SetActive(false);
                        ExtensionMethods.FindDescendantObject(starGroup2, "starFull").SetActive(false);
                        ExtensionMethods.FindDescendantObject(starGroup3, "starFull").SetActive(false);

                        break;

                    case 1:

                        ExtensionMethods.FindDescendantObject(starGroup2, "starFull").SetActive(false);
                        ExtensionMethods.FindDescendantObject(starGroup3, "starFull").SetActive(false);

                        break;

                    case 2:

                        ExtensionMethods.FindDescendantObject(starGroup3, "starFull").SetActive(false);

                        break;

                    default:
                        break;
                }

                GameEvents.SignalStarsCollectedFromMap(starsFromLevel);
            }
            
        }

       
     }

    /// <summary>
    /// gameWon and playerData are read before CreateGameResultScreen because CheckStarStatus and
    /// CheckPortalStatus depend on them.
    /// </summary>
    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (newState == GameState.GAME_OVER)
        {
            playerData = WorldScript.instance.playerData;
            this.gameWon = playerData.gameWasWon;

            GameObject resultViewPrefab = Resources.Load("Graphics/Prefabs/GameResult/resultView") as GameObject;

            resultViewObject = GameObject.Instantiate(resultViewPrefab);
            RectTransform resultViewGameObjectTransform = resultViewObject.GetComponent<RectTransform>();
            resultViewGameObjectTransform.SetParent(this.canvasGroup.GetComponent<RectTransform>());
            // Anchoring from 0 to 1 with zero offsets stretches the view to fill the canvas group;
            // z and scale are reset after parenting.
            resultViewGameObjectTransform.anchorMin = Vector2.zero;
            resultViewGameObjectTransform.anchorMax = Vector2.one;
            resultViewGameObjectTransform.offsetMax = Vector2.zero;
            resultViewGameObjectTransform.offsetMin = Vector2.zero;
            Vector3 resultViewGameObjectPosition = resultViewGameObjectTransform.localPosition;
            resultViewGameObjectPosition.z = 0;
            resultViewGameObjectTransform.localPosition = resultViewGameObjectPosition;
            resultViewGameObjectTransform.localScale = Vector3.one;

            CreateGameResultScreen();

            // Phase 1 starts only after the view and stars are set up, so Update never sees an
            // incomplete screen.
            phaseEndTime = Time.time + 1.5f;
            resultPhase = 1;
        }
        else
        {
            ResetToDefault();
        }
    }

    private void HandlePortalOpen(bool isOpening)
    {
        this.portalIsOpen = isOpening;
    }

    /// <summary>
    /// Stores the star count for a skipped level; ResetToDefault clears both fields, so a skip only
    /// counts if it arrives after the last reset and before CheckStarStatus runs.
    /// </summary>
    private void HandleLevelSkipRequest(int skipValue)
    {
        levelSkipRequested = true;
        starsFromLevel = skipValue;
    }
}
