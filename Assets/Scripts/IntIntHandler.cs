/// <summary>
/// Handler signature receiving two integer values and returning nothing.
/// </summary>
public delegate void IntIntHandler(int value, int value2);
