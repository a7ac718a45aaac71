/*
 * Turns touch input into swipe events each frame while the game state allows swipes and play is
 * not paused. For each finger it keeps the last position and an accumulated movement vector. A
 * vector counts as a swipe when it is long enough and one axis clearly dominates, and its larger
 * axis gives the direction. With immediate signals on, a finger signals one swipe as soon as it
 * qualifies; otherwise a lifted finger's total is kept only if it qualifies. W, A, S and D send
 * swipes directly, and finger state is cleared on game state changes while swipes are allowed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;


public class SwipeSensor {
	
	Vector2 startPosition;
	
	float swipeDist;
	float swipeDirection;
	bool IsSwipe;
	int stationaryForFrames;
    Dictionary<int, Vector2> touchTotalDeltas = new Dictionary<int, Vector2>();
    Dictionary<int, Vector2> touchLastPositions = new Dictionary<int, Vector2>();
    List<int> emittedFingerIds = new List<int>();
    float swipeMagnitude = GameConstants.SWIPE_MINIMUM_MAGNITUDE;

    public SwipeSensor() {
        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.ExitedGameState += HandleExitGameState;
	}

    /// <summary>
    /// Rejects diagonal motion. With a threshold of 2, a movement of (10, 4) passes because 10 &gt;
    /// 8, while (10, 6) fails both tests.
    /// </summary>
    bool IsSwipeBasedOnGradient(Vector2 vec) {
        var directionProportionThreshold = GameConstants.SWIPE_DIRECTION_PROPORTION_THRESHOLD;
        var y = vec.y > 0 ? vec.y : -vec.y;
        var x = vec.x > 0 ? vec.x : -vec.x;
        return y > (directionProportionThreshold * x) || x > (directionProportionThreshold * y);
    }

    bool IsSwipeBasedOnMagnitude(Vector2 vec) {
        return vec.magnitude > swipeMagnitude;
    }

    /// <summary>
    /// Ties go to the vertical branch, and zero on that axis counts as DOWN: (3, 3) gives UP and
    /// (0, 0) gives DOWN.
    /// </summary>
    Direction SwipeDirection(Vector2 vec) {
        var y = vec.y > 0 ? vec.y : -vec.y;
        var x = vec.x > 0 ? vec.x : -vec.x;
        if (x > y) {
            if (vec.x > 0) return Direction.RIGHT;
            else return Direction.LEFT;
        }
        else {
            if (vec.y > 0) return Direction.UP;
            else return Direction.DOWN;
        }
        
    }

    void ResetDictionaries() {
        // With the fingers forgotten, none of them counts as having swiped either.
        emittedFingerIds.Clear();
        touchTotalDeltas.Clear();
        touchTotalDeltas = new Dictionary<int, Vector2>();
        touchLastPositions.Clear();
        touchLastPositions = new Dictionary<int, Vector2>();
    }

    float _timeRef;
    void OncePerSecondDebug() {
        if (Time.time > _timeRef + 1) {
            _timeRef = Time.time;
            Debug.Log("Total deltas: " + touchTotalDeltas.AsString());
        }
    }

	public void Update() {
        // Returning early leaves all finger state untouched until swipes are allowed again.
        if (!GameStateManager.MayCheckForSwipes || 
            WorldScript.instance.playerData.IsGamePaused()) 
            return;

        var touchCount = Input.touchCount; 
        // Once all fingers are up, the state is cleared a single time, and keyboard input is not
        // read in that frame. The Count check lets later touch-free frames skip the reset and
        // reach the keyboard checks.
        if (touchCount == 0 && touchTotalDeltas.Count > 0) {
            ResetDictionaries();
            return;
        }
        
        var listOfFingerIDs = new List<int>();
        
        foreach (var touch in Input.touches) { 
            listOfFingerIDs.Add(touch.fingerId);
        }

        var fingerIdsToRemove = new List<int>();
        // Fingers no longer touching lose their totals, and new fingers start from a zero vector.
        foreach (var fingerIdKey in touchTotalDeltas.Keys) {
            if (!listOfFingerIDs.Contains(fingerIdKey)) {
                fingerIdsToRemove.Add(fingerIdKey);
            }
        }
        touchTotalDeltas.RemoveAll(fingerIdsToRemove);
        
        foreach (var fingerID in listOfFingerIDs) {
            if (!touchTotalDeltas.Keys.Contains(fingerID)) {                
                touchTotalDeltas[fingerID] = new Vector2();
            }
        }


        foreach (var touch in Input.touches) {
            // calculate updated total touch deltas
            if (touchLastPositions.ContainsKey(touch.fingerId)) {
                // A finger's first tracked frame only records its position, so movement counts
                // from the next frame on.
                var deltaPosition = touch.position - touchLastPositions[touch.fingerId];
                touchTotalDeltas[touch.fingerId] += deltaPosition;

                // edge pan functionality
                if (Input.touches.Count() == 1) {
                    // Per-frame movement is reported only while exactly one finger touches.
                    GameEvents.SignalSwipeDistanceLastFrame(deltaPosition);
                }
            }
            // update last position
            touchLastPositions[touch.fingerId] = touch.position;
            

            // Send trail data either way
            if (touch.phase == TouchPhase.Moved) {
                // The direction comes from the finger's total movement so far, not just this
                // frame's step.
                GameEvents.SignalSwipeMoved(true, SwipeDirection(touchTotalDeltas[touch.fingerId]));
                
            }

            if (GameConstants.USE_IMMEDIATE_SIGNALS) {
                // check if a finger's totalDelta is enough to trigger a swipe
                var totalDelta = touchTotalDeltas[touch.fingerId];
                // emittedFingerIds limits each finger to one swipe while it stays down. In a frame
                // flagged by isGameStateEnteredFrame, the finger is still marked as emitted but no
                // swipe is signalled.
                if (IsSwipeBasedOnGradient(totalDelta) &&
                    IsSwipeBasedOnMagnitude(totalDelta) &&
                    !emittedFingerIds.Contains(touch.fingerId)
                    ) {
                    emittedFingerIds.Add(touch.fingerId);
                        
                    Direction direction = SwipeDirection(totalDelta);
                    if (!GameStateManager.isGameStateEnteredFrame) {
                        GameEvents.SignalSwipePerformed(direction);
                    }
                }


                // remove that finger's total delta because it has just ended
                if (touch.phase == TouchPhase.Ended) {
                    touchTotalDeltas.Remove(touch.fingerId);
                    touchLastPositions.Remove(touch.fingerId);
                    // Lifting any finger clears the emitted list for all fingers, so another
                    // finger still down can qualify and signal again.
                    emittedFingerIds.Clear();
                }
            }
            else {
                if (touch.phase == TouchPhase.Ended) {
                    var totalDelta = touchTotalDeltas[touch.fingerId];

                    // A lifted finger whose total fails either test is dropped, while a qualifying
                    // total stays in touchTotalDeltas.
                    if (!IsSwipeBasedOnGradient(totalDelta) ||
                    !IsSwipeBasedOnMagnitude(totalDelta)
                    ) {
                        touchTotalDeltas.Remove(touch.fingerId);
                    }

                    touchLastPositions.Remove(touch.fingerId);
                }
            }
        }

        // keyboard controls
        if (Input.GetKeyDown(KeyCode.W)) {
            // Keys bypass touch tracking entirely; only W and S also report which key was pressed.
            GameEvents.SignalSwipedWithKeyboard(KeyCode.W);
            GameEvents.SignalSwipePerformed(Direction.UP);
        }
        if (Input.GetKeyDown(KeyCode.S)) {
            GameEvents.SignalSwipedWithKeyboard(KeyCode.S);
            GameEvents.SignalSwipePerformed(Direction.DOWN);
        }
        if (Input.GetKeyDown(KeyCode.A)) {
            GameEvents.SignalSwipePerformed(Direction.LEFT);
        }
        if (Input.GetKeyDown(KeyCode.D)) {
            GameEvents.SignalSwipePerformed(Direction.RIGHT);
        }
	}
	
    /// <summary>
    /// Clearing finger state on entering and exiting a state stops a swipe in progress from
    /// carrying into the new state. The unpause signal is skipped when coming from the tutorial
    /// screen.
    /// </summary>
    public void HandleEnteredGameState(GameState oldState, GameState newState) {
        if (GameStateManager.MayCheckForSwipes) {
            ResetDictionaries();

            if (oldState != GameState.GAME_TUTORIAL_SCREEN) {
                GameEvents.SignalGamePaused(false);
            }
        }
    }

    void HandleExitGameState(GameState oldState, GameState newState) {
        if (GameStateManager.MayCheckForSwipes) {
            ResetDictionaries();
        }
    }		
}
