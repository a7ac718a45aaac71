/// <summary>
/// Callback signature receiving a GridState value and returning nothing.
/// </summary>
public delegate void GridStateDelegate(GridState gridState);
