/// <summary>
/// Kinds of command: rotating a tetra, removing chains, or a swipe.
/// </summary>
public enum CommandType
{
    ROTATE_TETRA,
    REMOVE_CHAINS,
    SWIPE
};
