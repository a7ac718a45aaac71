/*
 * Builds and drives the reader screen for the current star. On entering READER_SCREEN it
 * instantiates the reader prefab under the canvas group and looks up its widgets. It then wires
 * the Galaxy, Synopsis and Play buttons according to whether the star is solved and fills the
 * story paragraphs from StoryManager. Handlers subscribed in the constructor record the clicked
 * star's name and whether it is a tutorial planet before the reader opens. Swipe, scrollbar and
 * keyboard events only scroll the text or animate the button panel while the reader is the current
 * state. Any transition out of the reader destroys the panel, so every widget reference is looked
 * up again on the next entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReaderButtonManager : ButtonManager
{
    private bool starWasSolvedFlag;
    private GameObject readerPanel;
    private PlayerData pd;
    private GameObject buttonPanel;
    private GameObject rateCurrentPlanet;
    private Button galaxyButton;
    private Button synopsisButton;
    private Button playButton;
    private Outline playOutline;
    private Color yellowColor;
    private Text starNameTextComponent;
    private Scrollbar readerScreenScrollBar;
    private ScrollRect readerScreenScrollRect;
    private StageMarkers markerScript;
    private GameObject readerScreenStoryCollection;
    private List<ParagraphContent> paragraphContents;
    private string displayedMusicId;
    private string lastPlayedMusic;
    private Vector2 distanceSwiped;
    private bool replayingMap;
    private int mapIndex;
    private int readerStar;
    private int lastStarIndex;
    private string starName;
    private float currentScrollBarValue;
    private float lastScrollBarValue;
    private GameObject helpButton;
    private bool allowMovingTextWithKeyboard;
    private bool tutorialPlanet;
    private List<Button> allButtons = new List<Button>();
    /// <summary>
    /// True shows the scan text and false shows the journal text, because LoadStoryContent passes
    /// this value to StoryManager.SetBeforeAfter. The Synopsis label names the content that is not
    /// currently shown.
    /// </summary>
    private bool scanTextChosen = true;
    private Dictionary<string, AudioClip> storyMusicResources = new Dictionary<string, AudioClip>();

    public ReaderButtonManager()
    {
        GameEvents.StarClicked += new IntStringHandler(HandleStarClicked);
        // A galaxy jump carries only an index, so the star's name is read from the StarScript on
        // the star object at that index.
        GameEvents.CurrentStarChangeRequested += index => HandleStarClicked(index, StarUtils.StarByIndex(index).GetComponent<StarScript>().starName);
        GameEvents.StarWasSolved += new IntHandler(HandleStarWasSolved);
        GameEvents.SwipePerformed += new DirectionHandler(HandleSwipePerformed);
        GameEvents.SwipeMoved += new SwipeMovingDelegate(HandleSwipeMoved);
        GameEvents.SwipedWithKeyboard += new KeyCodeHandler(HandleSwipedWithKeyboard);
    }

    protected override string CanvasGroupName
    {
        get { return "CG_ReaderButtons"; }
    }

    private void CreateReaderElements()
    {
        pd = WorldScript.instance.playerData;
        galaxyButton = ExtensionMethods.FindDescendantObject(canvasGroup, "GalaxyButton").GetComponent<Button>();
        synopsisButton = ExtensionMethods.FindDescendantObject(canvasGroup, "SynopsisButton").GetComponent<Button>();
        playButton = ExtensionMethods.FindDescendantObject(canvasGroup, "PlayButton").GetComponent<Button>();
        readerScreenStoryCollection = ExtensionMethods.FindDescendantObject(canvasGroup, "ReaderParagraphCollection");
        readerScreenScrollBar = ExtensionMethods.FindDescendantObject(canvasGroup, "StoryScrollbar").GetComponent<Scrollbar>();
        readerScreenScrollRect = ExtensionMethods.FindDescendantObject(canvasGroup, "StoryPanel").GetComponent<ScrollRect>();
        helpButton = ExtensionMethods.FindDescendantObject(canvasGroup, "helpButton");
        helpButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The recap request is sent before the state change, so it is in place when the
            // tutorial screen opens.
            GameEvents.SignalTutorialRecapRequest(1000);
            GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
        });
        markerScript = ExtensionMethods.FindDescendantObject(canvasGroup, "StarStageMarkers").GetComponent<StageMarkers>();
        buttonPanel = ExtensionMethods.FindDescendantObject(canvasGroup, "HidableButtonPanel");
        starNameTextComponent = ExtensionMethods.FindDescendantObject(canvasGroup, "StarName").GetComponent<Text>();
        // starName comes from HandleStarClicked (a star click or a galaxy jump), which has to run before the reader opens.
        starNameTextComponent.text = starName;

        allButtons = new List<Button>();
        allButtons.Add(galaxyButton);
        allButtons.Add(synopsisButton);
        allButtons.Add(playButton);

        ColorUtility.TryParseHtmlString("#E6FF00FF", out yellowColor);
        // Clears every listener and reactivates each button, so a later CreateReaderButtons call
        // adds its listeners to empty lists instead of stacking them.
        ResetAllButtons();
    }

    public void Update()
    {
        if (GameStateManager.currentState != GameState.READER_SCREEN)
        {
            return;
        }
        // Star 1 being solved forces tutorial 1000 and star 2 forces tutorial 1001, each only
        // while its id is missing from seenTutorials. Entering GAME_TUTORIAL_SCREEN leaves the
        // reader state, which stops these checks.
        if (WorldScript.instance.playerData.IsStarSolved(1) && !WorldScript.instance.playerData.seenTutorials.Contains(1000))
        {
            GameEvents.SignalTutorialRecapRequest(1000);
            GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
        }
        if (WorldScript.instance.playerData.IsStarSolved(2) && !WorldScript.instance.playerData.seenTutorials.Contains(1001))
        {
            GameEvents.SignalTutorialRecapRequest(1001);
            GameStateManager.EnterNewState(GameState.GAME_TUTORIAL_SCREEN);
        }
    }

    private void SetTitleText(string text)
    {
        Text titleText = ExtensionMethods.FindDescendantObject(canvasGroup, "StarNameText").GetComponent<Text>();
        titleText.text = text;
    }

    private void SetButtonText(Button button, string text)
    {
        GameObject textObject = ExtensionMethods.FindDescendantObject(button.gameObject, "Text");
        textObject.GetComponent<Text>().text = text;
    }

    public GameObject GetReaderPanel()
    {
        return readerPanel;
    }

    private void ResetAllButtons()
    {
        foreach (Button button in allButtons)
        {
            button.onClick.RemoveAllListeners();
            button.gameObject.SetActive(true);
        }
    }

    private void CreateReaderButtons(bool starIsSolved)
    {
        galaxyButton.onClick.AddListener(() =>
        {
            GameStateManager.ExitIntoStatus(GameState.GALAXY_MAP);
        });

        // For an unsolved star, Synopsis is disabled, Play is highlighted, and Play starts the
        // first unsolved map of the current star with replay mode off.
        if (!starIsSolved)
        {
            galaxyButton.gameObject.GetComponent<Outline>().enabled = false;
            synopsisButton.interactable = false;
            SetButtonText(playButton, "Play");
            playButton.gameObject.GetComponent<Outline>().enabled = true;
            playButton.onClick.AddListener(() =>
            {
                GameEvents.SignalMapRequested(pd.FirstUnsolvedMapAtStar(pd.currentStarIndex));
                WorldScript.instance.playerData.SetReplayMaps(false);
                GameStateManager.EnterNewState(GameState.GAME_REGULAR);
            });
        }
        else
        {
            // For a solved star, Play replays from map 0 in replay mode. On a tutorial planet its
            // label stays "Play", the highlight moves from Galaxy to Play, and Synopsis disables
            // itself instead of switching the text.
            galaxyButton.gameObject.GetComponent<Outline>().enabled = !tutorialPlanet;
            synopsisButton.onClick.AddListener(() =>
            {
                if (!tutorialPlanet)
                {
                    ToggleReaderContent(scanTextChosen);
                }
                else
                {
                    synopsisButton.interactable = false;
                }
            });
            SetButtonText(playButton, tutorialPlanet ? "Play" : "Replay");
            playButton.gameObject.GetComponent<Outline>().enabled = tutorialPlanet;
            playButton.onClick.AddListener(() =>
            {
                GameEvents.SignalMapRequested(0);
                WorldScript.instance.playerData.gameWasWon = false;
                WorldScript.instance.playerData.SetReplayMaps(true);
                GameEvents.SignalGamePaused(true);
                GameStateManager.EnterNewState(GameState.GAME_REGULAR);
            });
        }

        // Turns scrollbar movement into SwipeMoved events. For example, going from 0.5 to 0.4
        // sends UP and going from 0.4 to 0.6 sends DOWN. lastScrollBarValue only changes when the
        // value moves, so a repeated value sends nothing.
        readerScreenScrollBar.onValueChanged.AddListener((float value) =>
        {
            currentScrollBarValue = value;
            if (currentScrollBarValue < lastScrollBarValue)
            {
                GameEvents.SignalSwipeMoved(true, Direction.UP);
                lastScrollBarValue = currentScrollBarValue;
            }
            if (currentScrollBarValue > lastScrollBarValue)
            {
                GameEvents.SignalSwipeMoved(true, Direction.DOWN);
                lastScrollBarValue = currentScrollBarValue;
            }
        });
    }

    private void ToggleReaderContent(bool scanTextWasChosen)
    {
        // Tracing a toggle: passing true switches to the journal (false) and labels the button
        // "Scan Result", while passing false switches back to the scan text and labels it
        // "Journal".
        scanTextChosen = !scanTextWasChosen;
        // Moves the scrollbar to its value-1 end, so the new text does not open at the old scroll
        // position.
        readerScreenScrollBar.value = 1f;
        string buttonText = scanTextWasChosen ? "Scan Result" : "Journal";
        SetButtonText(synopsisButton, buttonText);
        LoadStoryContent();
    }

    private void LoadStoryContent()
    {
        StoryManager storyManager = WorldScript.instance.storyManager;
        // The star and the before/after choice must be set on StoryManager before the paragraph
        // contents are requested.
        storyManager.SetStar(WorldScript.instance.playerData.currentStarIndex);
        storyManager.SetBeforeAfter(scanTextChosen);
        // The previous paragraph objects are destroyed and storyLoaded is cleared before the new
        // contents are fetched.
        DestroyOldStoryContent(paragraphContents);
        paragraphContents = new List<ParagraphContent>();
        paragraphContents = storyManager.GetParagraphContents();
        displayedMusicId = null;
        LoadStoryResources();
        foreach (ParagraphContent paragraph in paragraphContents)
        {
            paragraph.SetVisible(true);
        }
        lastPlayedMusic = displayedMusicId;
    }

    private void LoadStoryResources()
    {
        storyMusicResources = new Dictionary<string, AudioClip>();
        foreach (ParagraphContent paragraph in paragraphContents)
        {
            if (paragraph.hasStarImage)
            {
                // Paragraphs with a star image build a star component, and all others build a text
                // component that is also told which text mode is shown. Both are given their
                // position in the list.
                paragraph.CreateStarComponent(readerScreenStoryCollection, paragraph.starIdentifier, paragraphContents.IndexOf(paragraph));
            }
            else
            {
                paragraph.CreateComponent(readerScreenStoryCollection, paragraphContents.IndexOf(paragraph), scanTextChosen);
            }
        }
    }

    private void UpdatePage()
    {
        Vector3[] viewCorners = new Vector3[4];
        readerScreenScrollRect.GetComponent<RectTransform>().GetWorldCorners(viewCorners);
        foreach (ParagraphContent paragraph in paragraphContents)
        {
            Vector3[] paragraphCorners = new Vector3[4];
            paragraph.paragraphObject.GetComponent<RectTransform>().GetWorldCorners(paragraphCorners);
        }
    }

    private bool DestroyOldStoryContent(List<ParagraphContent> currentParagraphs)
    {
        if (currentParagraphs != null)
        {
            foreach (ParagraphContent paragraph in currentParagraphs)
            {
                if (paragraph.paragraphObject != null)
                {
                    Object.Destroy(paragraph.paragraphObject);
                }
            }
            // The list object passed in is the one held in paragraphContents, so clearing it here
            // empties that field's list too.
            currentParagraphs.Clear();
            currentParagraphs = null;
            WorldScript.instance.storyManager.storyLoaded = false;
        }
        return currentParagraphs == null;
    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        // This runs on every transition out of the reader, so the panel from the last visit is
        // gone before any other state is set up.
        if (oldState == GameState.READER_SCREEN)
        {
            Object.Destroy(readerPanel);
        }
        if (newState != GameState.READER_SCREEN)
        {
            return;
        }
        GameEvents.SignalNavigationEvent("reader_open");
        GameObject readerPrefab = Resources.Load(GameConstants.READER_PREFAB_LOCATION) as GameObject;
        readerPanel = Object.Instantiate<GameObject>(readerPrefab);
        RectTransform panelTransform = readerPanel.GetComponent<RectTransform>();
        // SetParent keeps the world transform by default, so the anchors, offsets, depth and scale
        // are reset afterwards to stretch the panel over its parent at scale 1.
        panelTransform.SetParent(canvasGroup.GetComponent<RectTransform>());
        panelTransform.anchorMin = Vector2.zero;
        panelTransform.anchorMax = Vector2.one;
        panelTransform.offsetMax = Vector2.zero;
        panelTransform.offsetMin = Vector2.zero;
        Vector3 localPosition = panelTransform.localPosition;
        localPosition.z = 0f;
        panelTransform.localPosition = localPosition;
        panelTransform.localScale = Vector3.one;

        // This must follow the instantiation, because the widgets it looks up live inside the new
        // panel. It also sets pd and markerScript, which the next lines use.
        CreateReaderElements();
        GameEvents.SignalGamePaused(false);
        markerScript.CreateMapSelectionMarkers(pd.currentStarIndex, StarUtils.MapCountInStar(pd.currentStarIndex));

        // For a non-tutorial star reached from a reader-related state, a solved star opens on the
        // scan text when coming from the galaxy map and on the journal otherwise. An unsolved star
        // always opens on the scan text with locked buttons. Tutorial planets and all other source
        // states take the solved layout with the scan text shown.
        if (GameStateManager.readerStates.Contains(oldState) && !tutorialPlanet)
        {
            if (pd.IsCurrentStarSolved())
            {
                if (oldState == GameState.GALAXY_MAP)
                {
                    scanTextChosen = true;
                }
                else
                {
                    scanTextChosen = false;
                    SetButtonText(synopsisButton, "Scan Result");
                }
                CreateReaderButtons(true);
                GameEvents.SignalPortalOpen(true);
            }
            else
            {
                scanTextChosen = true;
                CreateReaderButtons(false);
                GameEvents.SignalPortalOpen(false);
            }
        }
        else
        {
            scanTextChosen = true;
            SetButtonText(synopsisButton, "Journal");
            CreateReaderButtons(true);
            GameEvents.SignalPortalOpen(true);
        }

        // Content is loaded only after scanTextChosen has been decided for this entry, and the
        // player data is saved afterwards.
        LoadStoryContent();
        WorldScript.instance.gameDatabase.SavePlayerToDisc();
        // The help button is activated only once tutorial 1000 has been seen, and clicking it
        // replays that tutorial.
        if (pd.seenTutorials.Contains(1000))
        {
            helpButton.SetActive(true);
        }
    }

    public void HandleStarWasSolved(int starIndex)
    {
        starWasSolvedFlag = true;
    }

    public void HandleSwipePerformed(Direction direction)
    {
        if (GameStateManager.currentState != GameState.READER_SCREEN)
        {
            return;
        }
        UpdatePage();
    }

    private void HandleSwipeMoved(bool moving, Direction direction)
    {
        if (GameStateManager.currentState != GameState.READER_SCREEN)
        {
            return;
        }
        // The button panel only animates while the journal is shown. UP needs the view to be below
        // 0.9 of its normalized position, while DOWN has no such limit, and each direction sets
        // its bool and clears the other.
        if (moving && !scanTextChosen)
        {
            if (direction == Direction.UP && readerScreenScrollRect.verticalNormalizedPosition < 0.9f)
            {
                buttonPanel.GetComponent<Animator>().SetBool("IsScrolledUp", true);
                buttonPanel.GetComponent<Animator>().SetBool("IsScrolledDown", false);
            }
            if (direction == Direction.DOWN)
            {
                buttonPanel.GetComponent<Animator>().SetBool("IsScrolledDown", true);
                buttonPanel.GetComponent<Animator>().SetBool("IsScrolledUp", false);
            }
        }
    }

    private void HandleSwipedWithKeyboard(KeyCode code)
    {
        if (GameStateManager.currentState != GameState.READER_SCREEN)
        {
            return;
        }
        if (code == KeyCode.W || code == KeyCode.S)
        {
            // Each S press moves the view 0.05 down and each W press moves it 0.05 up, only while
            // the position is not already at that end. For example, 20 presses of S take the view
            // from 1 to about 0.
            if (readerScreenScrollRect.verticalNormalizedPosition > 0f && code == KeyCode.S)
            {
                readerScreenScrollRect.verticalNormalizedPosition -= 0.05f;
            }
            else if (readerScreenScrollRect.verticalNormalizedPosition < 1f && code == KeyCode.W)
            {
                readerScreenScrollRect.verticalNormalizedPosition += 0.05f;
            }
        }
    }

    public void HandleStarClicked(int index, string name)
    {
        starName = name;
        // Stars with index 1000 or 1001 are treated as tutorial planets, which changes the button
        // layout and the paths taken on entry.
        tutorialPlanet = index == 1000 || index == 1001;
    }

    protected override void HandleExitingGameState(GameState oldState, GameState newState)
    {
        if (oldState == GameState.READER_SCREEN)
        {
            GameEvents.SignalNavigationEvent("reader_close");
        }
    }
}
