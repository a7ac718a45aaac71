/*
 * State-change handler signature that also receives an Action callback with both states.
 */
using System;
public delegate void GameStateChangeWithCallbackHandler(GameState oldState, GameState newState, Action callback);
