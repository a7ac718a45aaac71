using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent effect that activates once a single charge is present.
/// </summary>
class Mine : Effect
{
	public Mine(Tetra tetra) : base(tetra)
	{
		this.id = "mine";
		this.persistence = EffectPersistence.PERSISTENT;
		this.activationRequiresGridRecalc = false;
		this.activationCharge = 1;
	}
}

/// <summary>
/// Acts as a crank that allows charges to be hooked onto and moved.
/// </summary>
class Pusher : Effect
{
	private List<Charge> pushedCharges = new List<Charge>();

	public Pusher(Tetra tetra) : base(tetra)
	{
		this.id = "pusher";
		this.persistence = EffectPersistence.PERSISTENT;
		this.activationRequiresGridRecalc = true;
		this.activationCharge = 1;
		this.trapsCharges = true;
		this.storeRotationInformation = true;
	}

	public override string ToString()
	{
		return base.ToString() + ", pushedCharges: " + this.pushedCharges.Count;
	}

	// Load or Create act through proxies.
	public override void AfterTetraInstantiationProcedure(Tetra_JsonProxy proxy)
	{
		base.AfterTetraInstantiationProcedure(proxy);
		// The stored rotation becomes the push direction and the tile rotation is zeroed, so the
		// pusher's orientation lives in pushingDirection.
		tetra.BlockVisuals.RotatePusherIconNTimes(proxy.rotation);
		tetra.rotation = 0;
		tetra.pushingDirection = proxy.rotation;
	}

	public override void AfterTetraProxyCreationProcedure(Tetra_JsonProxy proxy)
	{
		base.AfterTetraProxyCreationProcedure(proxy);
		// On save the push direction is written back as rotation, mirroring the load step above.
		proxy.rotation = tetra.pushingDirection;
	}

	/// <summary>
	/// isPusher is true only on the activation where a charge arrived that had not already been
	/// pushed in this grid cycle.
	/// </summary>
	protected override void PerEffectActivate()
	{
		bool newCharges = false;
		foreach (Charge charge in tetra.charges)
		{
			if (!pushedCharges.Contains(charge))
			{
				pushedCharges.Add(charge);
				newCharges = true;
			}
		}
		this.isPusher = newCharges;
	}

	protected override void HandleChargeFlowPerformed()
	{
		this.isPusher = false;
	}

	/// <summary>
	///  When a grid cycle ends (back in GridState.COMMANDS), clear the list of pushed charges
	///  so that this pusher can be used again.
	/// </summary>
	protected override void HandleNewGridState(GridState newState)
	{
		if (newState == GridState.COMMANDS)
		{
			// Resetting at the end of a cycle lets the same charges be pushed again in the next cycle.
			pushedCharges = new List<Charge>();
		}
	}
}

/// <summary>
///  Removes its own tetra once a charge has passed through and left it empty.
/// </summary>
class Weak : Effect
{
	public Weak(Tetra tetra)
		: base(tetra)
	{
		this.id = "weak";
		// Kept after each pass, so the tetra goes once the last charge has left it.
		this.persistence = EffectPersistence.PERSISTENT;
		this.activationRequiresGridRecalc = true;

		this.activationMethod = ActivationMethod.PASS_THROUGH;
		this.activationCharge = 1;
	}

	// On activation, delete self
	protected override void PerEffectActivate()
	{
		// The tetra is removed only once it is empty; the recalculation is requested either way.
		if (tetra.ChargeCount == 0)
		{
			WorldScript.instance.tetraManager.RemoveTetra(tetra);
		}

		GameEvents.SignalImmediateRecalculationRequested();
	}
}
