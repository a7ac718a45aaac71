/// <summary>
/// Called on each frame of a background process with a time value.
/// </summary>
public delegate void BackgroundProcessFrameCall(float time);
