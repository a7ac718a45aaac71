/// <summary>
///  Effects which can be rotated. Stick in here if the effect can be rotated
///  and has special behaviour that is handled in OnRotation.
///  Note: Effects that have to do with pressing tiles, not sliding or swiping, should go in here
/// Such as: NoEffect, HalfAttractor, Pusher
/// </summary>
public class HalfAttractor : Effect
{
	public HalfAttractor(Tetra tetra) : base(tetra)
	{
		this.id = "half_attractor";
		this.type = EffectType.PASSIVE;
	}

	/// <summary>
	/// Marks this tetra as an attractor after a rotation
	/// </summary>
	public override void OnRotation()
	{
		// Attraction lasts from a rotation until the next charge flow clears it.
		this.isAttractor = true;
	}

	protected override void HandleChargeFlowPerformed()
	{
		this.isAttractor = false;
	}
}

/// <summary>
/// Toggles repelling of charge on each rotation
/// </summary>
public class HalfRepulsor : Effect
{
	public HalfRepulsor(Tetra tetra) : base(tetra)
	{
		this.id = "half_repulsor";
		this.activationCharge = 10;
		this.persistence = EffectPersistence.PERSISTENT;
		this.type = EffectType.PASSIVE;
	}

	public override void OnRotation()
	{
		// Each rotation flips the state, so an even number of rotations leaves it unchanged.
		this.isRepulsor = !this.isRepulsor;
	}
}
