/// <summary>
/// Handler signature taking a status flag, an integer and a second flag.
/// </summary>
public delegate void BooleanIntBooleanHandler(bool status, int integer, bool param);
