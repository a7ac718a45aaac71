/*
 * Plays the intro sequence while the game is in INTRO_TEXT. On a normal start it shows a logo
 * animation, then fades an intro text in and out, and then opens the main menu. If the state was
 * entered from GALAXY_MAP after a GalaxyChangeRequested event, it instead shows the episode panel
 * for the new galaxy and, when that animation ends, approves the galaxy change. A tap skips either
 * sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class IntroTextManager : ButtonManager
{
    GameObject intro;
    GameObject galaxyChange;
    GameObject logo;

    Animator introAnimator;
    Animator logoAnimator;

    bool fadeInAnimationStarted;
    bool startAfterLogo;
    bool startLogoAnim;
    float animationEndTime;

    bool gameExit;
    bool traveledThroughPortal;
    int newGalaxyIndex;

    /// <summary>
    /// canvasGroup must already be set when this body runs, because all three panels are found
    /// through it.
    /// </summary>
    public IntroTextManager()
    {
        intro = ExtensionMethods.FindDescendantObject(canvasGroup, "introTextPanel");
        logo = ExtensionMethods.FindDescendantObject(canvasGroup, "logoImage");
        galaxyChange = ExtensionMethods.FindDescendantObject(canvasGroup, "galaxyChangePanel");

        introAnimator = intro.GetComponent<Animator>();
        logoAnimator = logo.GetComponent<Animator>();

        fadeInAnimationStarted = false;
        startAfterLogo = false;
        gameExit = false;

        GameEvents.GalaxyChangeRequested += new IntHandler(HandleGalaxyChangeRequested);
    }

    protected override string CanvasGroupName
    {
        get
        {
            return "CG_IntroTexts";
        }
    }

    public void Update()
    {
        if (GameStateManager.currentState == GameState.INTRO_TEXT)
        {
            // A tap on the intro goes straight to the main menu without waiting for the fades.
            if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
            {
                if (intro.activeSelf)
                {
                    GameStateManager.EnterNewState(GameState.MENU_MAIN);
                }

                if(galaxyChange.activeSelf)
                {
                    // ExitFromGalaxyIntro hides the panel first, so the timed check further down
                    // cannot call it a second time in the same frame.
                    ExitFromGalaxyIntro();
                }

            }

            // Chain: the logo timer ends, the intro fades in, then fades out, then the main menu
            // opens. Each step resets animationEndTime through StartAnimationTracking.
            if (intro.activeSelf)
            { 
            
                if (startAfterLogo && Time.time > animationEndTime)
                {

                    // Each flag is cleared as its step fires, so a step runs once and hands the
                    // next wait to the following flag.
                    startAfterLogo = false;
                    logo.SetActive(false);
                    introAnimator.SetBool("start_fade_in", true);
                    ExtensionMethods.StartAnimationTracking(introAnimator, "fade_in_and_out", ref animationEndTime);
                    fadeInAnimationStarted = true;
                }

                if (fadeInAnimationStarted && Time.time > animationEndTime)
                {
                    fadeInAnimationStarted = false;
                    introAnimator.SetBool("start_fade_out", true);
                    ExtensionMethods.StartAnimationTracking(introAnimator, "fade_out", ref animationEndTime);
                    gameExit = true;
                }

                if (gameExit && Time.time > animationEndTime)
                {
                    GameStateManager.EnterNewState(GameState.MENU_MAIN);
                }
                
            }

            if (galaxyChange.activeSelf)
            {
                // gameExit was set when the galaxy panel was opened, so this fires once its
                // animation ends.
                if (gameExit && Time.time > animationEndTime)
                {
                    ExitFromGalaxyIntro();
                }
            }
        }
    }

    void ExitFromGalaxyIntro()
    {
        galaxyChange.SetActive(false);
        GameEvents.SignalGalaxyChangeApproved(this.newGalaxyIndex);
        GameStateManager.ExitStatus();

    }
    void SetText(int currentGalaxy)
    {
        Text episode = ExtensionMethods.FindDescendantObject(galaxyChange, "episode").GetComponent<Text>();
        // The galaxy index counts from zero, so index 0 shows "EPISODE 1".
        episode.text = "EPISODE " + (currentGalaxy + 1);

        List<string> TextInsideGalaxyIntro = WorldScript.instance.gameDatabase.LoadGalaxyIntroText(currentGalaxy);
        // A null list leaves the three texts unchanged; a non-null list must hold at least three
        // entries.
        if(TextInsideGalaxyIntro != null)
        {
            Text t1 = ExtensionMethods.FindDescendantObject(galaxyChange, "Text_1").GetComponent<Text>();
            t1.text = TextInsideGalaxyIntro[0];
            Text t2 = ExtensionMethods.FindDescendantObject(galaxyChange, "Text_2").GetComponent<Text>();
            t2.text = TextInsideGalaxyIntro[1];
            Text t3 = ExtensionMethods.FindDescendantObject(galaxyChange, "Text_3").GetComponent<Text>();
            t3.text = TextInsideGalaxyIntro[2];
        }
    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {  
        if(newState == GameState.INTRO_TEXT)
        {
            // The galaxy route needs both the GALAXY_MAP origin and an earlier
            // GalaxyChangeRequested event; every other entry plays the logo.
            if (oldState == GameState.GALAXY_MAP && traveledThroughPortal)
            {
                intro.SetActive(false);
                logo.SetActive(false);
                galaxyChange.SetActive(true);
                SetText(this.newGalaxyIndex);

                ExtensionMethods.StartAnimationTracking(galaxyChange.GetComponent<Animator>(), "galaxy_intro_fade_in_fade_out", ref animationEndTime);
                gameExit = true;
            }
            else
            {
                logoAnimator.SetBool("playMainLogo", true);
                ExtensionMethods.StartAnimationTracking(logoAnimator, "torsaviaLogoFade", ref animationEndTime);
                // startAfterLogo makes Update start the intro fade once the logo animation ends.
                startAfterLogo = true;
            }
        }
    }

    private void HandleGalaxyChangeRequested(int newGalaxyIndex)
    {
        this.newGalaxyIndex = newGalaxyIndex;
        traveledThroughPortal = true;
    }
}
