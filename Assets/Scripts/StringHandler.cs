/// <summary>
/// Two signatures with the same shape, each taking one string and returning nothing.
/// </summary>
public delegate void StringDelegate(string name);
public delegate void StringHandler(string value);
