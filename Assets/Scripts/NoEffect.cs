/// <summary>
/// Effect subclass that only sets its id and keeps every base default.
/// </summary>
public class NoEffect : Effect
{
	public NoEffect(Tetra tetra)
		: base(tetra)
	{
		this.id = "noeffect";
	}
}
