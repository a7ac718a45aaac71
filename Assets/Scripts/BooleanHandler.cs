/// <summary>
/// Handler signature taking one boolean status and returning nothing.
/// </summary>
public delegate void BooleanHandler(bool status);
