/// <summary>
/// Modes of flow, with NONE at zero as the default value.
/// </summary>
public enum FlowMode
{
    NONE,
    SWIPE,
    POTENTIAL,
    PUSH
};
