/// <summary>
/// A condition type together with the galaxy number and star range it uses.
/// </summary>
public struct TextShowConditions
{
	public TextConditionType type;

	public int galaxyNumber;
	public int starStart;
	public int starEnd;
}
