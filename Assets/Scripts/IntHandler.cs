/// <summary>
/// Handler signature receiving a single integer value and returning nothing.
/// </summary>
public delegate void IntHandler(int value);
