/// <summary>
/// Callback signature receiving a GameSettings value, which arrives as a struct copy.
/// </summary>
public delegate void GameSettingsDelegate(GameSettings settings);
