/// <summary>
/// Phases a grid can be in, with COMMANDS at zero as the default.
/// </summary>
public enum GridState
{
    COMMANDS,
    RECALCULATE,
    FLOW,
    REDISTRIBUTION,
    EFFECTS,
    EDIT
};
