/// <summary>
/// Callback that receives the state being left and the state being entered.
/// </summary>
public delegate void GameStateChangeHandler(GameState oldState, GameState newState);
