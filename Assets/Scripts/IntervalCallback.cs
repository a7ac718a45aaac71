/// <summary>
/// Callback signature receiving the elapsed time as a float and returning nothing.
/// </summary>
public delegate void IntervalCallback(float elapsedTime);
