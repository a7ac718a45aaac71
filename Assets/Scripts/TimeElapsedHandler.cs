/// <summary>
/// Handler signature receiving the elapsed time as a float and returning nothing.
/// </summary>
public delegate void TimeElapsedHandler(float elapsedTime);
