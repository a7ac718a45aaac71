using System;
using System.Collections.Generic;

/// <summary>
/// Each instance subscribes to global events in its constructor and unsubscribes when its tetra
/// clears it, so a cleared or replaced effect no longer acts for that tetra.
/// </summary>
public abstract class Effect
{
	/// <summary>
	///  Reference to parent tetra manipulated by this effect.
	/// </summary>
	public Tetra tetra;

	/// <summary>
	///  What happens after an effect is activated.
	/// </summary>
	protected EffectPersistence persistence;

	/// <summary>
	///  Whether the effect is activatable or passive.
	/// </summary>
	protected EffectType type;

	/// <summary>
	///  What activates an effect.
	/// </summary>
	protected ActivationMethod activationMethod;

	/// <summary>
	///  Whether effect-handler wants the old rotation value preserved,
	///  or wants to handle the rotation input itself.
	/// </summary>
	public bool storeRotationInformation;

	/// <summary>
	///  Whether effect requirements have been met.
	///  Activated effects are activated as long as this is true.
	/// </summary>
	public bool isActivated;

	/// <summary>
	/// Whether this effect requires a recalc of grid flow to come into effect.
	/// </summary>
	public bool gridRecalcRequired;

	/// <summary>
	///  Whether tetra is an attractor.
	///  Default: false.
	/// </summary>
	public bool isAttractor;

	/// <summary>
	///  Whether tetra is a repulsor.
	///  Default: false.
	/// </summary>
	public bool isRepulsor;

	/// <summary>
	///  Whether tetra is a pusher.
	///  Default: false.
	/// </summary>
	public bool isPusher;

	/// <summary>
	///  Whether charges are trapped by this effect and forced to move.
	///  Default: false.
	/// </summary>
	public bool trapsCharges;

	/// <summary>
	///  Effects that have to do with pressing tiles to rotate.
	///  Effects not on this list shouldn't be rotated.
	/// </summary>
	private static List<Type> RotatableEffects = new List<Type>
	{
		typeof(NoEffect),
		typeof(HalfAttractor),
		typeof(Pusher),
		typeof(Weak)
	};

	/// <summary>
	///  Identifier for effect type.
	/// </summary>
	public string id = "effect_id";

	/// <summary>
	///  Number of charge required to activate the effect.
	///  Default: 10.
	/// </summary>
	public int activationCharge = 10;

	/// <summary>
	///  Maximum amount of charge device generates.
	///  Useful for effects which compare generation and activation charge.
	///  Default: 10.
	/// </summary>
	public int maximumCharge = 10;

	/// <summary>
	///  Whether this effect's isActivated status should be reflected
	///  in a change to grid state.
	///  Eg. for pushers, if active, the flow algo needs to be recalculated.
	///  Default: true.
	/// </summary>
	protected bool activationRequiresGridRecalc = true;

	/// <summary>
	///  Mapping of effect identifiers to effect types.
	///  Enables the filecontroller to deserialize tetras.
	/// </summary>
	public static Dictionary<string, Type> EffectTypeByString = new Dictionary<string, Type>()
	{
		{ "no_effect", typeof(NoEffect) },
		{ "sink", typeof(Sink) },
		{ "mine", typeof(Mine) },
		{ "half_attractor", typeof(HalfAttractor) },
		{ "half_repulsor", typeof(HalfRepulsor) },
		{ "pusher", typeof(Pusher) },
		{ "weak", typeof(Weak) }
	};

	/// <summary>
	///  Constructor; called by concrete constructors.
	/// </summary>
	public Effect(Tetra tetra)
	{
		// tetra is assigned before subscribing so the handlers can compare against it.
		this.tetra = tetra;

		GameEvents.ChargeLeftTetra += HandleChargeLeftTetra;
		GameEvents.ChargeFlowPerformed += HandleChargeFlowPerformed;
		GameEvents.NewGridState += HandleNewGridState;
	}

	/// <summary>
	///  Stops receiving the events subscribed to in the constructor.
	/// </summary>
	public void Unsubscribe()
	{
		GameEvents.ChargeLeftTetra -= HandleChargeLeftTetra;
		GameEvents.ChargeFlowPerformed -= HandleChargeFlowPerformed;
		GameEvents.NewGridState -= HandleNewGridState;
	}

	/// <summary>
	///  Check if a particular effect can be created by the player
	/// </summary>
	public static bool TypeIsRotatable(Type type)
	{
		return RotatableEffects.Contains(type);
	}

	// For debugging.
	public override string ToString()
	{
		return id;
	}

	/// <summary>
	///  Information the effect wants to bring to the final tetra.
	/// </summary>
	public virtual void AfterTetraInstantiationProcedure(Tetra_JsonProxy proxy)
	{
		// No-op.
	}

	public virtual void AfterTetraProxyCreationProcedure(Tetra_JsonProxy proxy)
	{
		// No-op.
	}

	/// <summary>
	///  Set the activated flags accordingly.
	/// </summary>
	public virtual void ResolveActivation()
	{
		// Only ACTIVATABLE, LAND effects with at least activationCharge charges activate
		// here; PASS_THROUGH effects go through HandleChargeLeftTetra instead. With
		// activationCharge 1, a single charge is enough.
		this.isActivated = this.type == EffectType.ACTIVATABLE
			&& this.activationMethod == ActivationMethod.LAND
			&& !(tetra.ChargeCount < activationCharge);
		this.gridRecalcRequired = this.isActivated && this.activationRequiresGridRecalc;
	}

	/// <summary>
	///  Actions specific to rotation. Allows you to bank old rotation values etc.
	/// </summary>
	public virtual void OnRotation()
	{
		// No-op.
	}

	/// <summary>
	///  Actions specific to this effect.
	/// </summary>
	protected virtual void PerEffectActivate()
	{
		// No-op.
	}

	/// <summary>
	///  Executes the actions to activate an effect.
	///  Final call of an effect in its activated state.
	/// </summary>
	public void Activate()
	{
		// Effect-specific work runs before a one-shot effect is cleared from its tetra.
		PerEffectActivate();
		// Persistent effects stay on the tetra. The rest are one-shots.
		if (this.persistence != EffectPersistence.PERSISTENT)
		{
			tetra.ClearEffect();
		}
	}

	/// <summary>
	///  Activate pass-through effects when a charge exits the tetra.
	/// </summary>
	protected void HandleChargeLeftTetra(Tetra tetra)
	{
		// Every effect hears every tetra's event, so it filters down to its own tetra.
		if (this.tetra != tetra || this.activationMethod != ActivationMethod.PASS_THROUGH)
		{
			return;
		}
		this.Activate();
	}

	/// <summary>
	///  Called after charge flow has been performed.
	/// </summary>
	protected virtual void HandleChargeFlowPerformed()
	{
		// NoOp
	}

	/// <summary>
	///  Called when the grid enters a new state. By default, nothing happens.
	/// </summary>
	protected virtual void HandleNewGridState(GridState newState)
	{
		// NoOp
	}

	/// <summary>
	///   Per-frame update used to check for activation of effects.
	/// </summary>
	public void Update()
	{
		// Activation is re-evaluated each frame, so persistent effects fire on every frame their
		// condition holds.
		ResolveActivation();
		if (this.isActivated)
		{
			Activate();
		}
	}
}
