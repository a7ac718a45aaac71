/// <summary>
/// Callback signature with no parameters and no result, for a background process's final call.
/// </summary>
public delegate void BackgroundProcessFinalCall();
