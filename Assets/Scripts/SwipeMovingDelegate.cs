/// <summary>
/// Callback signature reporting whether a swipe is moving, and in which direction.
/// </summary>
public delegate void SwipeMovingDelegate(bool isMoving, Direction direction);
