/// <summary>
/// Callback with no parameters that returns a boolean, typed for termination checks.
/// </summary>
public delegate bool TerminationCallback();
