/// <summary>
/// Called on each frame of a background process with the value interpolated for that frame.
/// </summary>
public delegate void BackgroundProcessFrameCall(float value);
