/// <summary>
/// Outcome of a game: still running, won or lost; NOT_OVER is the default.
/// </summary>
public enum GameOverStatus 
{ 
	NOT_OVER, 
	GAME_WIN, 
	GAME_LOSS 
}
