/*
 * Bootstraps and drives the game from one Unity component. Awake publishes a static singleton;
 * Start builds every manager and controller and then enters the starting game state; Update ticks
 * those objects once per frame in a fixed order. A coroutine keeps probing connectivity, reloading
 * player data when a connection appears and creating the purchase manager once online. Progress is
 * saved on focus loss, on pause and on quit.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Net;
using System.Collections;
using System.Collections.Generic;

//// This is where everything is initialized.
public class WorldScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Start, both here and in other components, can already read it.
    /// </summary>
    public static WorldScript instance;

    /// <summary>
    /// Advanced after all managers tick, so the first post-frame signal carries 1.
    /// </summary>
    public int frameCounter = 0;

    public System.Random random = new System.Random();

    // Containers
    public GameObject starMapContainer;
    public GameObject cameraContainer;
    public GameObject shipContainer;
    public GameObject galaxyBackgroundContainer;
    public GameObject chargePositionsObject;

    // Game managers
    public PurchaseManager purchaseManager;
    public TetraManager tetraManager;

    // Assets
    public List<Sprite> ingameBGs;

    private IntroTextManager introTextManager;
    private MenuButtonManager menuButtonManager;
    private GameButtonManager gameButtonManager;
    private GalaxyViewManager _galaxyViewManager;
    public ReaderButtonManager readerButtonManager;
    private ArchiveButtonManager archiveButtonManager;
    private OptimizationButtonManager optimizationButtonManager;
    private EditorButtonManager editorButtonManager;
    private EditorLoadSaveButtonManager editorLoadSaveButtonManager;
    private ConfirmNewAdventureButtonManager confirmNewAdventureButtonManager;
    private ConfirmExitGameButtonManager confirmExitGameButtonManager;
    private AskForFinalFeedbackButtonManager askForFinalFeedbackButtonManager;
    private TutorialScreenButtonManager tutorialScreenButtonManager;
    public GameResultButtonManager gameResultButtonManager;
    private NetworkCommandManager networkCommandManager;

    // Polling
    public LevelFeedbackButtonManager levelFeedbackButtonManager;
    public SignupButtonManager signupButtonManager;
    public FinalFeedbackButtonManager finalFeedbackButtonManager;

    public GameDatabase gameDatabase;
    public TimeManager timeManager;
    public SoundManager soundManager;
    public MapConfiguration mapConfiguration;

    public CommandQueue commandQueue;

    private BackgroundCanvasManager backgroundCanvasManager;
    public CanvasGroupController canvasGroupController;

    public PlayerData playerData;
    public CameraController cameraController;
    private StarMapController starMapController;
    public ShipController shipController;
    public GridEditor gridEditor;

    public StoryManager storyManager;
    private SwipeSensor swipeSensor;

    private AnalyticsManager analyticsManager;

    private ShopViewManager shopManager;

    public InternetServiceManager internetServiceManager;
    public BetaHttpCommands betaHttpCommands;

    // On World Initialization
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Taken first so the session play time added in SaveTotalPlayTime covers all of startup.
        timeAtTheStartOfApplication = System.DateTime.Now;

        // Left null until the connectivity callback sees its first connected result, which is the
        // only place it gets built.
        purchaseManager = null;

        // The loop waits 5 seconds before its first probe, so Start finishes without a
        // connectivity result.
        StartCoroutine(CheckInternetConnection());
        GoogleAnalytics.StartTracking();

        GameConstants.ConstructConstants(chargePositionsObject);
        GameConstants.SCREEN_DPI = Screen.dpi;

        GameConstants.VERSION = Application.version;

        // Every object ticked by Update must be created here, or that call throws a
        // NullReferenceException.
        canvasGroupController = new CanvasGroupController();
        gameDatabase = new GameDatabase(GameConstants.GAME_DATABASE_NAME);
        commandQueue = new CommandQueue();
        tetraManager = new TetraManager();
        timeManager = new TimeManager();
        playerData = new PlayerData();
        // Handlers are registered once per PlayerData; CreateNewPlayerData deregisters the old
        // object's handlers before registering the replacement's.
        playerData.RegisterHandlers();
        introTextManager = new IntroTextManager();
        menuButtonManager = new MenuButtonManager();
        archiveButtonManager = new ArchiveButtonManager();
        gameButtonManager = new GameButtonManager();
        readerButtonManager = new ReaderButtonManager();
        gameResultButtonManager = new GameResultButtonManager();
        optimizationButtonManager = new OptimizationButtonManager();
        starMapController = new StarMapController(starMapContainer);
        _galaxyViewManager = new GalaxyViewManager();
        confirmNewAdventureButtonManager = new ConfirmNewAdventureButtonManager();
        confirmExitGameButtonManager = new ConfirmExitGameButtonManager();
        askForFinalFeedbackButtonManager = new AskForFinalFeedbackButtonManager();
        tutorialScreenButtonManager = new TutorialScreenButtonManager();

        // Polling
        levelFeedbackButtonManager = new LevelFeedbackButtonManager();
        signupButtonManager = new SignupButtonManager();
        finalFeedbackButtonManager = new FinalFeedbackButtonManager();

        shipController = new ShipController();
        cameraController = new CameraController(cameraContainer);
        soundManager = new SoundManager();
        shopManager = new ShopViewManager();
        mapConfiguration = new MapConfiguration();
        backgroundCanvasManager = new BackgroundCanvasManager();
        gridEditor = new GridEditor();
        editorButtonManager = new EditorButtonManager();
        editorLoadSaveButtonManager = new EditorLoadSaveButtonManager();
        networkCommandManager = new NetworkCommandManager(25025, IPAddress.Parse("127.0.0.1"));
        swipeSensor = new SwipeSensor();
        storyManager = new StoryManager();
        analyticsManager = new AnalyticsManager();

        // Stays null when USE_INTERNET_SERVICES is false, so any use of it needs a null check.
        if(GameConstants.USE_INTERNET_SERVICES)
        {
            internetServiceManager = new InternetServiceManager();
        }
            
        // Created through AddComponent, which takes only Component types, so it lives on this
        // GameObject and is destroyed with it.
        betaHttpCommands = gameObject.AddComponent<BetaHttpCommands>();

        this.canvasGroupController.AfterInitialization();
        UIOperations.CenterCanvasGroupsOnRootCanvas();
        FrameStatistics.Reset(2.0f);

        // Volumes are reset to full only for a player who has not started an adventure; otherwise
        // they are left as they are.
        if (!instance.playerData.adventureStarted)
        { 
            instance.playerData.musicVolume = 1.0f;
            instance.playerData.effectsVolume = 1.0f;
        }

        // The launch signal and the state manager setup come first, so the starting state is
        // entered with everything above already built.
        GameEvents.SignalGameWasLaunched();
        GameStateManager.Initialize();
        GameStateManager.EnterNewState(GameConstants.STARTING_GAME_STATE);

        GameConstants.CheckPlayerDeviceID();

        this.CustomStart();

    }

    // Accumulates the total play time across sessions in PlayerPrefs
    private void SaveTotalPlayTime()
    {
        // Time passed during this game session (to add to global total)
        TimeSpan playTime = DateTime.Now.Subtract(timeAtTheStartOfApplication);

        // Stored as a TimeSpan string: 01:30:00 stored plus a 20-minute session saves 01:50:00,
        // and past a day the form 1.02:00:00 still parses back.
        if(PlayerPrefs.HasKey("totalPlayTime"))
        {
            TimeSpan storedPlayTime = TimeSpan.Parse(PlayerPrefs.GetString("totalPlayTime"));
            playTime = storedPlayTime.Add(playTime);
        }

        PlayerPrefs.SetString("totalPlayTime", playTime.ToString());
        // Flushed at once, since this runs only as the application quits.
        PlayerPrefs.Save();
    }

    private void CustomStart()
	{
	}

	/// <summary>
	/// Builds a fresh player that owns galaxy 0 and has signup marked as shown; GameConstants flags
	/// can add more galaxies or mark every star solved.
	/// </summary>
	public void CreateNewPlayerData()
	{
		// Old handlers go first, so the discarded object stops reacting to events.
		if (this.playerData != null)
		{
			this.playerData.DeregisterHandlers();
		}

		this.playerData = new PlayerData();
		this.playerData.AddGalaxyToPlayer(0);
		this.playerData.HAS_SIGNUP_SHOWN = true;

		if (GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES)
		{
			this.playerData.AddGalaxyToPlayer(0);
			this.playerData.AddGalaxyToPlayer(1);
			this.playerData.AddGalaxyToPlayer(2);
			this.playerData.AddGalaxyToPlayer(3);

		}

		if (GameConstants.SET_ALL_PLANETS_AS_SOLVED)
		{
			this.playerData.MarkAllStarsAsSolved(this.playerData);
		}

        // Handlers are registered last, once galaxies, stars and fast travels are set.
        this.playerData.LoadFastTravels();
        this.playerData.RegisterHandlers();
    }


    // On Every Frame
    private void Update()
    {
        // Ticked first, so the managers below run after any state change it makes this frame.
        GameStateManager.Update();

        introTextManager.Update();
        menuButtonManager.Update();
        commandQueue.Update();
        tetraManager.Update();
        timeManager.Update();
        gameButtonManager.Update();
        cameraController.Update();
        BackgroundProcessManager.Update();
        soundManager.Update();

        editorButtonManager.Update();
        gridEditor.Update();

        tutorialScreenButtonManager.Update();
        gameResultButtonManager.Update();
        _galaxyViewManager.Update();
        networkCommandManager.Update();
        readerButtonManager.Update();
        optimizationButtonManager.Update();
        shopManager.Update();

        // Poll managers tick only while beta polls are shown; otherwise they sit idle.
        if(!GameConstants.HIDE_BETA_POLLS)
        {
            signupButtonManager.Update();
            levelFeedbackButtonManager.Update();
            finalFeedbackButtonManager.Update();
        }

        swipeSensor.Update();

        this.frameCounter++;

        FrameStatistics.Update(Time.time);
        GameEvents.SignalPostFrameUpdate(frameCounter);

        // Read last, after all of this frame's updates.
        this.QuitGameByBackButton();
    }

    /// <summary>
    /// Escape, which Unity also reports for the Android back button, quits from the main menu and
    /// elsewhere enters EXIT_GAME_STATE, except during intro text.
    /// </summary>
    private void QuitGameByBackButton()
    {
        if(GameStateManager.currentState == GameState.MENU_MAIN)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }

        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape) && GameStateManager.currentState!=GameState.INTRO_TEXT)
            {
                GameStateManager.EnterNewState(GameState.EXIT_GAME_STATE);
            }
        }
    }

    /// <summary>
    /// Adds the session to the stored play time, then writes player data and fast travels to the
    /// database.
    /// </summary>
    void OnApplicationQuit(){
        this.SaveTotalPlayTime();
        this.playerData.SaveToDatabase();
        this.playerData.SaveFastTravelsToDatabase(false);
    }

    /// <summary>
    /// Saves only when focus is lost, also writing the database to disc; regaining focus just logs.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus)
    {
        Debug.Log("OnApplicationFocus focusStatus: " + focusStatus);

        if (!focusStatus)
        {
            this.playerData.SaveToDatabase();
            this.playerData.SaveFastTravelsToDatabase(false);
            this.gameDatabase.SavePlayerToDisc();
        }
    }

    /// <summary>
    /// Runs the same saves as losing focus; mobile systems can end a paused app without calling
    /// OnApplicationQuit, so pausing is where progress is kept.
    /// </summary>
    void OnApplicationPause(bool paused) 
    {
        Debug.Log("OnApplicationPause paused: " + paused);

        if (paused)
        {
            this.playerData.SaveToDatabase();
            this.playerData.SaveFastTravelsToDatabase(false);
            this.gameDatabase.SavePlayerToDisc();
        }
    }

    /// <summary>
    /// Probes forever: first after 5 seconds, then every 300 seconds while connected or every 30
    /// seconds while not.
    /// </summary>
    private IEnumerator CheckInternetConnection()
    {
        checkInternetInterval = 5f;
        isCheckingInternet = false;

        while(true){

            Debug.Log("What about this? " + checkInternetInterval);

            yield return new WaitForSeconds(checkInternetInterval);

            // Skips a probe while one is still running; the loop then waits another interval.
            if (!isCheckingInternet)
            {
                Debug.Log("Can't touch this! " + checkInternetInterval);
                isCheckingInternet = true;

                StartCoroutine (ConnectToMasterServer(isConnected => {

                    // Reloads only on a change to connected, since the flag is read before it is
                    // updated below: a success while it is false reloads, later ones do not.
                    if(isConnected && !GameConstants.INTERNETCONNECTION_ENABLED){
                        this.playerData.LoadFromDatabase ();
                        this.playerData.LoadFastTravels();
                    }

                    GameConstants.INTERNETCONNECTION_ENABLED = isConnected;

                    Debug.Log ("Has internet connection? " + isConnected + " with time: " + (Time.time - connectionStartTime));

                    checkInternetInterval = isConnected ? 300f : 30f;

                    // Built on the first connected result; later results find it non-null.
                    if(purchaseManager == null && isConnected){
                        purchaseManager = new PurchaseManager ();
                    }

                    // Cleared inside the callback, so the next probe can start only after this one
                    // has reported.
                    isCheckingInternet = false;
                }));
            }
        }
    }

    /// <summary>
    /// Requests a fixed web page and yields until the request completes, then reports connected
    /// when its error is null or empty, so any failure counts as offline.
    /// </summary>
    private IEnumerator ConnectToMasterServer(Action<bool> action)
    {
        // Kept only for the elapsed time in the result log.
        connectionStartTime = Time.time;
        Debug.Log("Testing connection with time: " + connectionStartTime);
        WWW www = new WWW("http://google.com");
        yield return www;
        action(www.error == string.Empty || www.error == null);
    }

    private float checkInternetInterval;
    private DateTime timeAtTheStartOfApplication;
    private bool isCheckingInternet;
    private float connectionStartTime;
}
