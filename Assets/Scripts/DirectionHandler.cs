/// <summary>
/// Handler signature receiving a single Direction value and returning nothing.
/// </summary>
public delegate void DirectionHandler(Direction direction);
