/// <summary>
/// Handler signature receiving two integers followed by a boolean flag.
/// </summary>
public delegate void IntIntBooleanHandler(int value, int value2, bool b);
