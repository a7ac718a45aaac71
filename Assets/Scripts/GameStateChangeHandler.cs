/// <summary>
/// Callback that receives the state being left and the state being entered. Handlers receive both
/// so a listener can react to a specific transition instead of just the destination.
/// </summary>
public delegate void GameStateChangeHandler(GameState oldState, GameState newState);
