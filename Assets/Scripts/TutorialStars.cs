/// <summary>
/// Star index and map index pair, both zero by default.
/// </summary>
public struct TutorialStars
{
	public int starIndex;
	public int mapIndex;
}
