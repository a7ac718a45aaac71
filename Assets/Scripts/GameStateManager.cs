using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class GameStateStack : Stack<GameState>
{
    public override string ToString()
    {
        string stacktrace = string.Empty;
        // Enumerates from the top of the stack, so the most recent state is printed first.
        foreach (GameState state in this) { stacktrace += state + " "; }
        return stacktrace;
    }
};

/// <summary>
/// Keeps a stack of screen states. A requested change runs in three stages over frames: exiting,
/// entering and entered. Each stage waits until every registered transition callback has returned
/// false.
/// </summary>
public static class GameStateManager
{
    /// <summary>
    /// Indicates the current game state. This value changes during GameState.EXITING or GameState.ENTERING events.
    /// </summary>
    public static GameState currentState = GameState.ROOT_STATE;

    /// <summary>
    /// Indicates the state where the game is going to after the transition (which is situations will be equal to currentState).
    /// </summary>
    public static GameState newState = GameState.ROOT_STATE;

    // signalization that special transitions are ON
    public static bool exitedState = false;
    public static bool enteredState = false;
    
    /// <summary>
    /// Used for internal tracking of the state transition history (i.e. "ExitIntoStatus()" called more than once).
    /// </summary>
    private static GameStateStack gameStateStack = new GameStateStack();

    /// <summary>
    /// Indicates if the current frame belongs to a frame where a new game state has been entered.
    /// </summary>
    public static bool isGameStateEnteredFrame = false;
    
    /// <summary>
    /// Indicates if the current game state management is in the middle of a transition.
    /// </summary>
    private static bool transitioning = false;

    /// <summary>
    /// Internal flag which indicates if the exiting events have been signaled already.
    /// </summary>
    private static bool exitingSignaled = false;
    
    /// <summary>
    /// Internal flag which indicates if the entering events have been signaled already.
    /// </summary>
    private static bool enteringSignaled = false;
    
    /// <summary>
    /// List of dependency functions to handle transitions.
    /// </summary>
    private static List<Func<bool>> transitionCallbacks = new List<Func<bool>>();

    // conditionals - these are static to be able to reset their values.

    private static GameState usingBase = GameState.UNDEFINED_STATE;
    private static bool discardingThisState = false;

    // convenience lists

    public static List<GameState> gameScreenStates = new List<GameState>
    {
        GameState.GAME_REGULAR,
        GameState.GAME_TUTORIAL_SCREEN,
        GameState.GAME_OVER,
        GameState.GAME_EDITOR,
        GameState.GAME_EDITOR_FILES_SCREEN
    };

    public static List<GameState> performGameOverCheckStates = new List<GameState>
    {
        GameState.GAME_REGULAR,
        GameState.GAME_EDITOR
    };

    public static List<GameState> allowTetraRotationStates = new List<GameState>
    {
        GameState.GAME_REGULAR,
        GameState.GAME_EDITOR
    };

    public static List<GameState> checkForSwipeStates = new List<GameState>
    {
        GameState.GALAXY_MAP,
        GameState.GAME_REGULAR,
        GameState.GAME_EDITOR,
        GameState.READER_SCREEN
    };

    public static List<GameState> menuStates = new List<GameState>
    {
        GameState.MENU_MAIN
    };

    public static List<GameState> readerStates = new List<GameState>
    {
        GameState.GAME_REGULAR,
        GameState.GAME_OVER,
        GameState.GALAXY_MAP,
        GameState.GAME_TUTORIAL_SCREEN,
        GameState.GAME_LEVEL_FEEDBACK
    };

    public static List<GameState> tetraStates = new List<GameState>
    {
        GameState.GAME_OVER,
        GameState.READER_SCREEN,
        GameState.GAME_LEVEL_FEEDBACK
    };

    public static List<GameState> allowedForShowingTutorial = new List<GameState>
    {
        GameState.GAME_TUTORIAL_SCREEN,
        GameState.SHOP_VIEW,
        GameState.GAME_OPTIMIZATION
    };

    public static List<GameState> restrictedForInternetCheck = new List<GameState>
    {
        GameState.GAME_REGULAR,
        GameState.SHOP_VIEW
    };

    public static bool InAdventureMode
    {
        get
        {
            // Checks the whole stack and not just currentState, so this stays true on screens
            // stacked above the galaxy map.
            return gameStateStack.Contains(GameState.GALAXY_MAP);
        }
    }

    /// <summary>
    /// Initializes this game state management
    /// </summary>
    public static void Initialize()
    {
        // ROOT_STATE stays at the bottom so that Peek in ExitStatus and RemoveStatesAboveBase
        // always has a state to stop at.
        gameStateStack.Push(GameState.ROOT_STATE);
    }

    public static bool TetrasMayRotate
    {
        get
        {
            return allowTetraRotationStates.Contains(currentState);
        }
    }

    public static bool UsingEditor
    {
        get
        {
            return gameStateStack.Contains(GameState.GAME_EDITOR);
        }
    }

    public static bool MayCheckForGameOverStatus
    {
        get
        {
            return performGameOverCheckStates.Contains(currentState);
        }
    }

    public static bool InGameScreen
    {
        get
        {
            return gameScreenStates.Contains(currentState);
        }
    }

    public static bool ShowAdvisor
    {
        get
        {
            return gameStateStack.Contains(GameState.GAME_REGULAR);
        }
    }

    public static bool MayCheckForSwipes
    {
        get
        {
            return checkForSwipeStates.Contains(currentState);
        }
    }

    public static bool EnteredMainMenu
    {
        get
        {
            return gameStateStack.Contains(GameState.MENU_MAIN) || gameStateStack.Contains(GameState.INTRO_TEXT);
        }
    }

    /// <summary> Returns the topmost state that exist in a gameStateList </summary>
    public static GameState TopmostStateFromList(List<GameState> gameStateList)
    {
        // Searches from the top of the stack. Returns default(GameState) if no state in the list
        // is on the stack.
        return gameStateStack.FirstOrDefault(state => gameStateList.Contains(state));
    }

    /// <summary> Registers a particular game state object as a game state transition handler </summary>
    public static void RegisterTransitionCallback(Func<bool> callback)
    {
        // A callback keeps the current stage waiting while it returns true, and it is removed the
        // first time it returns false.
        transitionCallbacks.Add(callback);
    }

    /// <summary> Handles the dependency function management. </summary>
    private static bool TransitionCallbacksStillRunning()
    {
        List<Func<bool>> finishedCallbacks = new List<Func<bool>>();
        foreach(Func<bool> func in transitionCallbacks)
        {
            // Finished callbacks are collected and removed after the loop because removing from a
            // List while enumerating it would throw.
            if(!func()) finishedCallbacks.Add(func);
        }
        
        foreach(Func<bool> func in finishedCallbacks) { transitionCallbacks.Remove(func); }

        return transitionCallbacks.Count > 0;
    }

    /// <summary> Manages the actual game state transitions between different states. </summary>
    private static void GameStateTransitionLoop()
    {
        GameState oldState = currentState;
        // This local hides the static field of the same name for the rest of the method.
        GameState newState = GameStateManager.newState;


        // first signalize that we are exiting the current state
        if (!enteredState && !exitedState)
        {
            if (!exitingSignaled)
            {
                GameEvents.SignalExitingGameState(oldState, newState);
                exitingSignaled = true;
            }
            // Returning here makes the method resume on the next Update call, and exitingSignaled
            // stops the exit events from firing twice.
            if (TransitionCallbacksStillRunning())
                return;

            exitedState = true;
        }

        // then signalize that we are entering the new state
        if (exitedState)
        {
            if (!enteringSignaled)
            {
                // Exited and entering are signalled together, so listeners see the old state
                // finished before the new state starts.
                GameEvents.SignalExitedGameState(oldState, newState);
                GameEvents.SignalEnteringGameState(oldState, newState);
                enteringSignaled = true;
            }
            if (TransitionCallbacksStillRunning())
                return;

            exitedState = false;
            enteredState = true;
        }

        // and finally clean up
        if (enteredState)
        {
            exitedState = false;
            enteredState = false;

            // currentState changes only here, after every callback from both stages has finished;
            // listeners that run during the transition still see the old state.
            currentState = newState;
            exitingSignaled = false;
            enteringSignaled = false;

            transitioning = false;
            GameEvents.SignalEnteredGameState(oldState, newState);
            GameEvents.SignalPostGameStateTransition(oldState, newState);

            // This stays true for one frame and is cleared at the start of the next Update.
            isGameStateEnteredFrame = true;
        }
    }

    /// <summary>
    /// Called by the game to indicate that the game has entered a new state.
    /// </summary>
    /// <param name="newState">New state.</param>
    public static void EnterNewState(GameState newState)
    {
        // While a transition runs, a second request is dropped and is not queued; pending
        // conditionals wait for the next request that is taken.
        if (transitioning == true) return;

        HandleConditionals();

        // The confirmation screen is popped before the push so that leaving the new state does not
        // return to it.
        if (currentState == GameState.CONFIRM_NEW_ADVENTURE) 
        { gameStateStack.Pop(); }

        gameStateStack.Push(newState);
        GameStateManager.newState = newState;
        transitioning = true;
    }

    /// <summary>
    /// Called by the game to return to the baseState from an inner state manually.
    /// </summary>
    public static void ExitIntoStatus(GameState targetState)
    {
        if (transitioning == true) return;

        newState = targetState;
        // The target must already be on the stack. If it is not, RemoveStatesAboveBase keeps
        // popping until Peek throws on an empty stack.
        RemoveStatesAboveBase(targetState);
        transitioning = true;
    }

    /// <summary>
    /// Returns the game to the previous state.
    /// </summary>
    public static void ExitStatus()
    {
        // Dropped while a transition runs, as ExitIntoStatus is, so the stack keeps its entries.
        if (transitioning == true) return;

        // pop the current state from stack
        GameStateManager.gameStateStack.Pop();

        // and get the state we need to return to
        GameState baseState = GameStateManager.gameStateStack.Peek();

        // transition back into that state
        ExitIntoStatus(baseState);
    }

    /// <summary>
    /// Unrolls the states that has been stacked on top of the base state.
    /// </summary>
    /// <param name="baseState">State which will be on top of the stack when the function returns.</param>
    private static void RemoveStatesAboveBase(GameState baseState)
    {
        Debug.Log( "Game stack: " + gameStateStack.ToString() );

        bool baseFound = false;
        // Pops until baseState is on top; the base itself stays on the stack.
        while (baseFound == false)
        {
            if (gameStateStack.Peek() == baseState)
                baseFound = true;
            else
                gameStateStack.Pop();
        }
    }

    /// <summary>
    /// Handles the conditional.
    /// </summary>
    private static void HandleConditionals()
    {
        // The top entry is popped before the new state is pushed, so returning from the new state
        // skips the discarded one.
        if (discardingThisState == true)
        {
            gameStateStack.Pop();
            discardingThisState = false;
        }

        if (usingBase != GameState.UNDEFINED_STATE)
        {
            RemoveStatesAboveBase(usingBase);
            usingBase = GameState.UNDEFINED_STATE;
        }
    }
    
    /// <summary>
    /// Use this to indicate that the game state should actually be transitioned into "baseState" first. Use when program flow omits some intermediate state.
    /// </summary>
    /// <param name="baseState">Base state.</param>
    public static void UsingBase(GameState baseState)
    {
        usingBase = baseState;
    }

    /// <summary>
    /// Use this if the current state should be discarded when returning from this state.
    /// </summary>
    public static void DiscardingThisState()
    {
        discardingThisState = true;
    }

    /// <summary>
    /// Receives a message from game (gameOver, gameWon etc).
    /// </summary>
    /// <param name="message">Message.</param>
    public static void ReceiveStateMessage(GameStateMessage message)
    {
        // The analytics hit is sent for every message, including ones this method then ignores.
        GoogleAnalytics.Client.SendEventHit("Game Result", message.ToString());
        
        if (message == GameStateMessage.GAME_WON)
        {
            if(InAdventureMode)
            {
                // Feedback is pushed onto the stack, and the other outcomes unwind it to a state
                // that should already be there.
                if (!GameConstants.HIDE_BETA_POLLS && !WorldScript.instance.playerData.IsFeedbackGivenFromCurrentMap())
                {
                    GameStateManager.EnterNewState(GameState.GAME_LEVEL_FEEDBACK);    
                }
                else if (WorldScript.instance.playerData.IsLastSolvedMapInStar())
                {
                    GameStateManager.ExitIntoStatus(GameState.READER_SCREEN);
                }
                else
                {
                    GameStateManager.ExitIntoStatus(GameState.GAME_REGULAR);
                }
            }
            else if (GameStateManager.UsingEditor)
            {
                GameStateManager.ExitStatus();
            }
            else
            {
                GameStateManager.ExitIntoStatus(GameState.MENU_MAIN);
            }
        }
        
        if(message == GameStateMessage.GAME_OVER)
        {
            GameStateManager.ExitStatus();
        }

        if(message == GameStateMessage.GAME_EDITOR_LOAD_SAVE_SCREEN_REQUESTED)
        {
            if(currentState == GameState.GAME_EDITOR)
            {
                GameStateManager.EnterNewState( GameState.GAME_EDITOR_FILES_SCREEN );
            }
            else if(currentState == GameState.GAME_EDITOR_FILES_SCREEN)
            {
                GameStateManager.ExitStatus();
            }
        }
    }
    
    /// <summary>
    /// Is called every frame by MonoBehaviour.Update(). Manages the state transitions of the game.
    /// </summary>
    public static void Update()
    {
        isGameStateEnteredFrame = false;

        if (transitioning == true)
        {
            GameStateTransitionLoop();
        }
    }
}
