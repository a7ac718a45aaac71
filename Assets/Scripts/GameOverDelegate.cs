/// <summary>
/// Callback signature receiving the game-over status and whether the level was skipped.
/// </summary>
public delegate void GameOverDelegate(GameOverStatus gameOverStatus, bool isLevelSkipped);
