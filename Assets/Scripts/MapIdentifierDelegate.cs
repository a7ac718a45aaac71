/// <summary>
/// Callback signature receiving three integers: a star, a map and a map ID.
/// </summary>
public delegate void MapIdentifierDelegate(int star, int map, int mapID);
