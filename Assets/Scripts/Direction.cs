/// <summary>
/// Four directions ordered clockwise from UP, holding values zero through three.
/// </summary>
public enum Direction
{
    UP,
    RIGHT,
    DOWN,
    LEFT
};
