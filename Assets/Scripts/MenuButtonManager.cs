/*
 * Runs the main menu canvas group. The constructor finds the logo and the group's animator.
 * BindButtonDelegates wires two debug flag buttons, the navigation buttons and quit. Entering
 * MENU_MAIN sets whether Continue is visible, shows the logo, and on a first startup with polls
 * visible moves on to signup. Update uses logoFadeInPending to start the fade-in animation on a
 * later frame.
 */
using UnityEngine;
using UnityEngine.UI;

class MenuButtonManager : ButtonManager
{
    GameObject gameLogoObject;
    Animator animator;
    bool logoFadeInPending;

    Button fbLoggInButton;
    Button fbLoggOutButton;

    public MenuButtonManager()
    {
        gameLogoObject = ExtensionMethods.FindDescendantObject(canvasGroup, "GameLogoImage");
        animator = canvasGroup.GetComponent<Animator>();
        logoFadeInPending = false;
    }

    protected override string CanvasGroupName
    {
        get
        {
            return "CG_MainMenuButtons";
        }
    }

    /// <summary>
    /// The fade-in is triggered one frame after the logo is activated, and only once per flag set.
    /// </summary>
    public void Update()
    {
        // No game state is checked here, so the pending fade fires in whatever state is current.
        if (logoFadeInPending)
        {
            animator.SetBool("start_fade_in", true);
            logoFadeInPending = false;
        }
    }

    protected override void BindButtonDelegates()
    {

        GameObject planetsSolved = ExtensionMethods.FindDescendantObject(canvasGroup, "PlanetsSolved");
        // White means the debug toggle is on and grey means it is off. Each change reloads player
        // data so the override takes effect.
        planetsSolved.GetComponent<Image>().color = GameConstants.SET_ALL_PLANETS_AS_SOLVED ? new Color32(255, 255, 255, 255) : new Color32(128, 128, 128, 255);
        // The listener flips the static flag before it repaints, so the color always shows the new
        // value.
        planetsSolved.GetComponent<Button>().onClick.AddListener(() => {
            GameConstants.SET_ALL_PLANETS_AS_SOLVED = !GameConstants.SET_ALL_PLANETS_AS_SOLVED;
            planetsSolved.GetComponent<Image>().color = GameConstants.SET_ALL_PLANETS_AS_SOLVED ? new Color32(255, 255, 255, 255) : new Color32(128, 128, 128, 255);
            WorldScript.instance.playerData.LoadFromDatabase();
        });

        GameObject galaxiesSolved = ExtensionMethods.FindDescendantObject(canvasGroup, "GalaxiesSolved");
        galaxiesSolved.GetComponent<Image>().color = GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES ? new Color32(255, 255, 255, 255) : new Color32(128, 128, 128, 255);
        // Works the same way as the planets button, for the flag that allows play in all galaxies.
        galaxiesSolved.GetComponent<Button>().onClick.AddListener(() => {
            GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES = !GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES;
            galaxiesSolved.GetComponent<Image>().color = GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES ? new Color32(255, 255, 255, 255) : new Color32(128, 128, 128, 255);
            WorldScript.instance.playerData.LoadFromDatabase();
        });

        Button continueAdventureButton = ExtensionMethods.FindDescendantObject(canvasGroup, "ContinueAdventureButton").GetComponent<Button>();
        // Each navigation button hides the logo as it leaves. HandleEnteredGameState turns the
        // logo back on when the menu is entered again.
        continueAdventureButton.onClick.AddListener(() =>
        {
            GameStateManager.EnterNewState(GameState.GALAXY_MAP);
            gameLogoObject.SetActive(false);

        });

        Button newAdventureButton = ExtensionMethods.FindDescendantObject(canvasGroup, "NewAdventureButton").GetComponent<Button>();
        newAdventureButton.onClick.AddListener(() =>
        {
            // A started adventure asks for confirmation before being overwritten.
            if (WorldScript.instance.playerData.adventureStarted)
            {
                GameStateManager.EnterNewState(GameState.CONFIRM_NEW_ADVENTURE);
            }
            else
            {
                // New player data is created only when no adventure has started. Otherwise the
                // confirmation state handles it.
                WorldScript.instance.CreateNewPlayerData();
                GameStateManager.EnterNewState(GameState.GALAXY_MAP);
            }
            gameLogoObject.SetActive(false);

        });

        Button singleGameButton = ExtensionMethods.FindDescendantObject(canvasGroup, "SingleGameButton").GetComponent<Button>();
        singleGameButton.onClick.AddListener(() =>
        {
            GameStateManager.EnterNewState(GameState.GAME_EDITOR);
            gameLogoObject.SetActive(false);
        });
        // The editor and archive buttons are shown or hidden from the constants once, when the
        // delegates are bound.
        singleGameButton.gameObject.SetActive(GameConstants.SHOW_EDITOR_BUTTON);

        Button archiveButton = ExtensionMethods.FindDescendantObject(canvasGroup, "ArchiveButton").GetComponent<Button>();
        archiveButton.onClick.AddListener(() =>
        {
            GameStateManager.EnterNewState(GameState.ARCHIVE);
            gameLogoObject.SetActive(false);
        });
        archiveButton.gameObject.SetActive(GameConstants.SHOW_ARCHIVE_BUTTON);

        Button quitButton = ExtensionMethods.FindDescendantObject(canvasGroup, "QuitButton").GetComponent<Button>();
        quitButton.onClick.AddListener(() =>
        {
            // With polls hidden, Quit exits at once. With polls visible, a player who has not
            // given final feedback is asked for it first, and anyone else exits.
            if (GameConstants.HIDE_BETA_POLLS)
            {
                Application.Quit();
            }
            else if (!WorldScript.instance.playerData.FinalFeedbackGiven && !GameConstants.HIDE_BETA_POLLS)
            {
                GameStateManager.EnterNewState(GameState.ASK_FOR_FINAL_FEEDBACK);
            }
            else
            {
                Application.Quit();
            }
        });

    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (newState == GameState.MENU_MAIN)
        {
            // The lookup is by name across the scene rather than under canvasGroup, and it runs
            // again on every entry.
            GameObject menus = GameObject.Find("Menus");

            // Continue is shown only when saved player data exists and an adventure has started.
            ExtensionMethods.FindDescendantObject(menus, "ContinueAdventureButton").SetActive(WorldScript.instance.gameDatabase.DatabaseContainsPlayerData() && WorldScript.instance.playerData.adventureStarted);

            // Coming back from the galaxy map or the confirmation screen shows the logo without
            // starting the fade again.
            if (oldState == GameState.GALAXY_MAP || oldState == GameState.CONFIRM_NEW_ADVENTURE)
            {
                gameLogoObject.SetActive(true);
            }
            else if (!logoFadeInPending)
            {
                gameLogoObject.SetActive(true);
                logoFadeInPending = true;
            }
            // First startup with polls visible sends the player on to signup right after the menu.
            if (!GameConstants.HIDE_BETA_POLLS && WorldScript.instance.gameDatabase.IsFirstStartup())
            {
                GameStateManager.EnterNewState(GameState.SIGNUP_MENU);
                // The signup flag is set right after the switch to the signup state is requested.
                WorldScript.instance.playerData.HAS_SIGNUP_SHOWN = true;
            }
        }
    }
}
