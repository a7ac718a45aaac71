/// <summary>
/// Handler signature receiving an integer followed by a string of text.
/// </summary>
public delegate void IntStringHandler(int value, string text);
