/// <summary>
/// Messages about game state; NO_MESSAGE is zero and the default.
/// </summary>
public enum GameStateMessage
{
    NO_MESSAGE,
    GAME_OVER,
    GAME_WON,
    GAME_EDITOR_LOAD_SAVE_SCREEN_REQUESTED
};
