/// <summary>
/// Ways to win; its single member is also its default value.
/// </summary>
public enum VictoryType
{
    ALL_SINKS_ARE_ACTIVATED
};
