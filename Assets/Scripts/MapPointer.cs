/// <summary>
/// Pairs a star index with a map index; both default to zero.
/// </summary>
public struct MapPointer
{
	public int starIndex;
	public int mapIndex;
};
