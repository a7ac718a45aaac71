/// <summary>
/// Handler signature taking a boolean status followed by an integer.
/// </summary>
public delegate void BooleanIntHandler(bool status, int integer);
