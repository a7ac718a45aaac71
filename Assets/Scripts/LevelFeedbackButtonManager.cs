/*
 * Collects a rating for each finished map and sends it. The constructor subscribes to game events:
 * GridCreated resets the map ID, start time and move count, swipes and tetra rotations add moves,
 * and GameEnded records the end time and the skip flag. Entering GAME_LEVEL_FEEDBACK builds a
 * panel from a prefab, and CreateFeedbackElements then finds its toggles, comment field and
 * continue button. Update gates that button each frame. Pressing it sends the message, records the
 * map as rated, moves to the next state and clears the fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The event subscriptions in the constructor are never removed, so the counters keep updating
/// while other states are active.
/// </summary>
public class LevelFeedbackButtonManager : ButtonManager
{
    /// <summary>
    /// Five toggles per group, found by name as ChallengeRB1 to 5 and EnjoyableRB1 to 5.
    /// </summary>
    Toggle[] challengeToggles;
    Toggle[] enjoyableToggles;
    InputField commentInput;
    Button continueButton;

    public int CurrentMapID;
    private float levelStartTime;
    private float levelEndTime;
    private int movesInLevel;

    private bool skippedLevel;
    GameObject levelBasePanel;

    bool isFeedbackFormCreated = false;

    GameState oldGameState;

    public LevelFeedbackButtonManager()
    {
        GameEvents.GameEnded += new GameOverDelegate(HandleGameEnded);
        GameEvents.GridCreated += new MapIdentifierDelegate(HandleGridCreated);
        GameEvents.SwipePerformed += new DirectionHandler(HandleSwipePerformed);
        GameEvents.TetraRotationStarted += new TetraDelegate(HandleTetraRotationStarted);
    }

    protected override string CanvasGroupName
    {
        get
        {
            return "CG_LevelFeedback";
        }
    }

    /// <summary>
    /// Binds nothing here; the continue button is bound in CreateFeedbackElements once the panel
    /// exists.
    /// </summary>
    protected override void BindButtonDelegates()
    {
    }

    public void Update()
    {
        if (GameStateManager.currentState == GameState.GAME_LEVEL_FEEDBACK)
        {
            // Without this flag, Update would read the toggle arrays before CreateFeedbackElements
            // has filled them.
            if (isFeedbackFormCreated)
            {
                // Continue stays disabled until both rating groups have a selection.
                continueButton.interactable = ButtonManager.AreMandatoryFieldsFilled(challengeToggles) && ButtonManager.AreMandatoryFieldsFilled(enjoyableToggles);
            }
        }
       
    }

    void CreateFeedbackElements()
    {
        continueButton = ExtensionMethods.FindDescendantObject(canvasGroup, "ContinueButton").GetComponent<Button>();
        
        // The panel is freshly instantiated on each entry, so this listener is added to a new
        // button each time.
        continueButton.onClick.AddListener(delegate {
            //On HTTP Request send FeedbackMessage
            WorldScript.instance.betaHttpCommands.CreateFormAndSend(GenerateLevelFeedbackMessage());
                
            
            //ResultScreenExit and reset UI
            isFeedbackFormCreated = false;
            // The map ID is recorded as rated only after the message has been handed to the
            // sender.
            WorldScript.instance.playerData.feedbackGivenByMapID.Add(this.CurrentMapID);

            // Final feedback takes priority once all maps are solved; the current state is
            // discarded rather than exited first.
            if (WorldScript.instance.playerData.AreAllMapsSolvedInGame() && !WorldScript.instance.playerData.FinalFeedbackGiven)
            {
                GameStateManager.DiscardingThisState();
                GameStateManager.EnterNewState(GameState.GAME_FINAL_FEEDBACK);
            }
            else if (WorldScript.instance.playerData.IsLastSolvedMapInStar())
            {
                // When the solved map was the last one in its star, the reader screen comes next;
                // otherwise play returns to the regular game.
                GameStateManager.ExitIntoStatus(GameState.READER_SCREEN);
            }
            else
            {
                GameStateManager.ExitIntoStatus(GameState.GAME_REGULAR);
            }

            // Runs after the message was built and sent, so clearing the fields does not change
            // what was sent.
            ResetFields();

        });

        challengeToggles = new Toggle[5];
        enjoyableToggles = new Toggle[5];

        // The names are 1-based and the slots 0-based, so i = 1 puts ChallengeRB1 into slot 0 and
        // i = 5 puts ChallengeRB5 into slot 4.
        for (int i = 1; i <= challengeToggles.Length; i++)
        {
            challengeToggles[i - 1] = ExtensionMethods.FindDescendantObject(canvasGroup, "ChallengeRB" + i).GetComponent<Toggle>();
            enjoyableToggles[i - 1] = ExtensionMethods.FindDescendantObject(canvasGroup, "EnjoyableRB" + i).GetComponent<Toggle>();
        }

        commentInput = ExtensionMethods.FindDescendantObject(canvasGroup, "CommentInput").GetComponent<InputField>();

        // Set last, so every reference Update uses is already assigned.
        isFeedbackFormCreated = true;

    }

    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        // Destroys the previous panel when leaving feedback; a new one is built when the state is
        // entered.
        if (oldState == GameState.GAME_LEVEL_FEEDBACK)
        {
            GameObject.Destroy(levelBasePanel);
        }

        if (newState == GameState.GAME_LEVEL_FEEDBACK)
        {
            // The panel is stretched to fill the canvas group, with z set to 0 and scale set to 1,
            // the same way the result view is placed.
            GameObject prefab = Resources.Load(GameConstants.FEEDBACK_PREFAB_BASE_NAME + "LevelFeedbackPanel") as GameObject;
            levelBasePanel = GameObject.Instantiate(prefab);
            RectTransform panelRect = levelBasePanel.GetComponent<RectTransform>();
            panelRect.SetParent(this.canvasGroup.GetComponent<RectTransform>());
            panelRect.anchorMin = Vector2.zero;
            panelRect.anchorMax = Vector2.one;
            panelRect.offsetMax = Vector2.zero;
            panelRect.offsetMin = Vector2.zero;
            Vector3 panelPosition = panelRect.localPosition;
            panelPosition.z = 0;
            panelRect.localPosition = panelPosition;
            panelRect.localScale = Vector3.one;

            CreateFeedbackElements();

            this.oldGameState = oldState;
        }
    }

    private void HandleTetraRotationStarted(Tetra tetra)
    {
        // Rotations and swipes both count as moves.
        movesInLevel++;
    }

    private void HandleSwipePerformed(Direction direction)
    {
        movesInLevel++;
    }

    private void HandleGridCreated(int star, int map, int mapID)
    {
        this.CurrentMapID = mapID;
        this.levelStartTime = Time.time;
        // Zero until GameEnded, so time sent before a level ends is negative.
        levelEndTime = 0.0f;
        movesInLevel = 0;
    }

    /// <summary>
    /// Only the end time and the skip flag are kept from this event.
    /// </summary>
    private void HandleGameEnded(GameOverStatus gameOverStatus, bool skip)
    {
        this.levelEndTime = Time.time;
        this.skippedLevel = skip;
    }

    /// <summary>
    /// Builds the same values as a dictionary keyed by name, plus the current star index.
    /// </summary>
    private Dictionary<string, object> GenerateLevelRatedFeedbackMessage()
    {
        return new Dictionary<string, object>()
        {
            { "star", WorldScript.instance.playerData.currentStarIndex  },
            { "MapID", this.CurrentMapID },
            { "NumberOfMoves", this.movesInLevel},
            { "GameTimeInLevel", this.levelEndTime - this.levelStartTime },
            { "Enjoyable", ExtensionMethods.GetToggleGroupValue(enjoyableToggles)},
            { "Challenge", ExtensionMethods.GetToggleGroupValue(challengeToggles)},
            { "LevelSkip", this.skippedLevel},
            { "Comment", commentInput.text  }
        };
    }

    /// <summary>
    /// GameTimeInLevel is end minus start: a grid created at 10.0 s and a game ended at 52.5 s give
    /// 42.5.
    /// </summary>
    private LevelFeedbackMessage GenerateLevelFeedbackMessage()
    {
        return new LevelFeedbackMessage
        {
            MapID = this.CurrentMapID,
            NumberOfMoves = this.movesInLevel,
            GameTimeInLevel = this.levelEndTime - this.levelStartTime,
            LevelSkip = this.skippedLevel,
            Enjoyable = ExtensionMethods.GetToggleGroupValue(enjoyableToggles),
            Challenge = ExtensionMethods.GetToggleGroupValue(challengeToggles),
            Comment = commentInput.text
        };
    }
    
    /// <summary>
    /// Turns off all ten toggles and empties the comment, so the mandatory-field check fails again.
    /// </summary>
    private void ResetFields()
    {
        foreach (Toggle t in challengeToggles)
        {
            t.isOn = false;
        }
        foreach (Toggle t in enjoyableToggles)
        {
            t.isOn = false;
        }
        commentInput.text = string.Empty;
    }
}
