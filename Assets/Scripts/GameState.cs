/// <summary>
/// Screens and modes the game can be in. UNDEFINED_STATE is zero, so it is the default, and new
/// real states go before the sentinel entries at the end.
/// </summary>
public enum GameState
{
    UNDEFINED_STATE,
    ROOT_STATE,
    INTRO_TEXT,
    SIGNUP_MENU,
    MENU_MAIN,
    CONFIRM_NEW_ADVENTURE,
    ASK_FOR_FINAL_FEEDBACK,
    ADVENTURE_SETTINGS,
    SHOP_VIEW,
    READER_SCREEN,
    ARCHIVE, 
    GALAXY_MAP, 
    UNIVERSE_MAP, 
    GAME_REGULAR, 
    GAME_TUTORIAL_SCREEN,
    GAME_OVER, 
    GAME_LEVEL_FEEDBACK, 
    ACHIEVEMENT,
    GAME_OPTIMIZATION, 
    GAME_EDITOR, 
    GAME_EDITOR_FILES_SCREEN,
    GAME_FINAL_FEEDBACK,
    EXIT_GAME_STATE,
    // A sentinel that never matches a state
    NONE_OF_THE_STATES,
    // Always last
    ALL_STATES
}
