/// <summary>
/// Whenever a charge goes enters this tetra it vanishes
/// </summary>
public class Sink : Effect
{
	public Sink(Tetra tetra) : base(tetra)
	{
		this.id = "sink";
		this.type = EffectType.ACTIVATABLE;
		this.persistence = EffectPersistence.PERSISTENT;
		this.activationRequiresGridRecalc = false;
		this.activationCharge = 1;
	}
}
