using System;
using UnityEngine;

/// <summary>
/// A charge's world position trails parentPosVector; while flowing, the partial-move animation
/// drives the transform directly instead.
/// </summary>
public class Charge
{
	/// <summary>
	///  Reference to parent game object.
	/// </summary>
	private GameObject gameObject;

	/// <summary>
	///  Parent tetra that "owns" this charge and tells it where to move.
	/// </summary>
	public Tetra parentTetra;

	/// <summary>
	///  Parent point of the charge.
	/// </summary>
	public Vector3 parentPosVector;

	/// <summary>
	///  Priority index point given by parent tetra.
	/// </summary>
	public int indexAtParent;

	/// <summary>
	/// Background process that is managing this charge's position transition.
	/// </summary>
	private BackgroundProcess chargeRearrangingBackgroundProcess;

	/// <summary>
	///  Gets and sets whether charge can be assigned to another tetra.
	/// </summary>
	public bool availableForReassignment = true;

	/// <summary>
	///  The direction this dot is currently trying to move in.
	///  Or "flowing" with the grid.
	/// </summary>
	public Direction? movingDirection;

	/// <summary>
	///  Whether this dot is mid-transition between tetras.
	///  Or "flowing" with the grid.
	/// </summary>
	public bool flowing;

	/// <summary>
	///  Partial moves keep track of repeated ticks against unmovable walls.
	///  Includes several cases: partial movement into tetra,
	///  tick against closed connector, tick against insufficient capacity.
	/// </summary>
	public int partialMovementCounter;

	/// <summary>
	///  Whether the dot has already moved this game turn.
	/// </summary>
	public bool hasMovedThisTurn;

	/// <summary>
	/// Whether the charge is passive.
	/// Used in Editor to disable visibility of passive charges.
	/// </summary>
	public bool isPassive;

	/// <summary>
	/// Charge script which handles the visuals.
	/// </summary>
	private ChargeScript _chargeScript;

	/// <summary>
	///  Gets the charge script to handle visual effects.
	/// </summary>
	private ChargeScript ChargeScript
	{
		get
		{
			if (_chargeScript == null)
			{
				_chargeScript = gameObject.GetComponent<ChargeScript>();
			}
			return _chargeScript;
		}
	}

	/// <summary>
	///  Constructor; initializes gameobject, parent point, vectors, and flags.
	/// </summary>
	public Charge(Tetra tetra, bool passive = false)
	{
		// The prefab is instantiated before SetNewParent, so ChargeScript can be resolved from it
		// in the next line.
		gameObject = UnityEngine.Object.Instantiate(Resources.Load(GameConstants.RESOURCE_LOCATION_PREFAB_CHARGE)) as GameObject;
		isPassive = passive;
		ChargeScript.SetActive(!passive);
		// Parent must be set before UpdateParentPosVector, which asks the parent tetra for this
		// charge's index.
		SetNewParent(tetra);
		UpdateParentPosVector();
	}

	/// <summary>
	///  Set if this charge should be visible to the player.
	/// </summary>
	public void SetActive(bool isActive)
	{
		ChargeScript.SetActive(isActive);
	}

	/// <summary>
	///  Sets the transform.
	///  Lazily returns if the charge is mid-transition.
	/// </summary>
	public void UpdatePosition()
	{
		if (this.flowing)
		{
			return;
		}
		gameObject.transform.position = this.parentPosVector;
	}

	/// <summary>
	/// Slots are 1-based in Tetra.PositionForCharge, so index 0 maps to slot 1 out of ChargeCount.
	/// </summary>
	public Vector3 PositionAtParentAtIndex(int index)
	{
		return this.parentTetra.gameObject.transform.position + Tetra.PositionForCharge(index + 1, this.parentTetra.ChargeCount);
	}

	/// <summary>
	///  Updates the parent point vector for animation speed purposes.
	/// </summary>
	public void UpdateParentPosVector(bool useBackgroundProcess = false)
	{
		// The index is refreshed on every call because other charges joining or leaving the parent
		// shift it.
		indexAtParent = parentTetra.IndexForCharge(this);
		if (!useBackgroundProcess)
		{
			this.parentPosVector = PositionAtParentAtIndex(indexAtParent);
		}
		else
		{
			// Only one rearranging animation may write parentPosVector at a time; a stale one
			// would keep pulling toward an old slot.
			if (chargeRearrangingBackgroundProcess != null)
			{
				chargeRearrangingBackgroundProcess.Terminate();
			}

			Vector2 targetPos = PositionAtParentAtIndex(indexAtParent);
			// Start and target are captured as locals so later rearrangements cannot change the
			// path mid-animation; the z component is dropped by the Vector2 conversion.
			Vector2 startingPos = parentPosVector;
			BackgroundProcess bp = BackgroundProcessManager.GetNewProcess();
			bp.duration = GameConstants.CHARGE_REARRANGING_SPEED;
			bp.interpolator = new Interpolator(MathUtils.CubicRootInterpolation);
			bp.frameCall = delegate (float t)
			{
				this.parentPosVector = MathUtils.InterpolateVector(startingPos, targetPos, t);
			};
			bp.Start();
			this.chargeRearrangingBackgroundProcess = bp;
		}
	}

	/// <summary>
	///  Changes parent point; used in animation to go between tetras.
	/// </summary>
	public void SetNewParent(Tetra tetra)
	{
		// The old parent is removed after the field is reassigned, so a RemoveCharge that reads
		// parentTetra already sees the new one.
		Tetra oldParent = this.parentTetra;
		this.parentTetra = tetra;
		if (oldParent != null)
		{
			oldParent.RemoveCharge(this);
		}
		// Passive and active charges live in separate lists, so isPassive must not change while
		// the charge is parented.
		if (!isPassive)
		{
			tetra.charges.Add(this);
		}
		else
		{
			tetra.passiveCharges.Add(this);
		}
	}

	/// <summary>
	/// Call in the Unity 3D function where gameobjects are destroyed.
	/// </summary>
	public void Destroy()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>
	///  Resets all properties having to do with a pending move.
	/// </summary>
	public void ResetFlowVariables()
	{
		movingDirection = null;
		flowing = false;
		partialMovementCounter = 0;
	}

	/// <summary>
	///  Stops movement and reports the stop if the charge had been moving.
	/// </summary>
	private void StopMovement()
	{
		movingDirection = null;
		UpdateParentPosVector();
		// The stop event only fires for a charge that had actually made at least one partial move,
		// not for one that never started.
		if (partialMovementCounter > 0)
		{
			GameEvents.SignalChargeStoppedAtTetra(this, this.parentTetra);
		}
	}

	/// <summary>
	///  Attempt to create a new charge partial-move from the parentTetra.
	///  Ideally called in the event of a grid recalc.
	/// </summary>
	public void AttemptNewPartialMovement(FlowMode flowMode)
	{
		// Take dot movement clues from passType if and only if it makes sense to do so.
		if (flowMode == FlowMode.SWIPE || flowMode == FlowMode.PUSH)
		{
			// In SWIPE and PUSH modes movingDirection must already be set; the cast throws if it
			// is null.
			bool connected = this.parentTetra.IsConnectedInDirection((int)movingDirection);
			// After the first step a charge halts in any tetra holding more than one charge, in a
			// trapping tetra, or at all under PUSH, so PUSH moves exactly one tile.
			bool usingCapacity = (this.parentTetra.ChargeCount > 1 && this.partialMovementCounter > 0);
			bool trapped = this.parentTetra.trapsCharges && this.partialMovementCounter > 0;
			bool pushCharging = (flowMode == FlowMode.PUSH) && this.partialMovementCounter > 0;

			if (!connected || usingCapacity || trapped || pushCharging)
			{
				StopMovement();
				return;
			}
		}
		else if (flowMode == FlowMode.POTENTIAL)
		{
			bool directionFound = false;
			// The first connected neighbour in enum order that has free capacity and lower
			// potential wins; ties are settled by Direction order.
			foreach (Direction dir in Enum.GetValues(typeof(Direction)))
			{
				bool connected = this.parentTetra.IsConnectedInDirection((int)dir);
				if (connected)
				{
					Tetra transitTetra = this.parentTetra.NeighbourAtDirection((int)dir);
					if (transitTetra.ChargeCount != transitTetra.MaximumChargeCapacity
						&& transitTetra.potential < parentTetra.potential)
					{
						this.movingDirection = dir;
						directionFound = true;
						break;
					}
				}
			}
			if (!directionFound)
			{
				// If there's no transition to make, make no move and return.
				StopMovement();
				return;
			}
		}

		// Otherwise remember to start a partial move anyway!
		if (chargeRearrangingBackgroundProcess != null)
		{
			// The rearranging animation is stopped so it does not fight the partial move over
			// position.
			chargeRearrangingBackgroundProcess.Terminate();
		}
		CreatePartialMovementBackgroundProcess();
	}

	/// <summary>
	///  Create background process to manage charge partial transition.
	/// </summary>
	private void CreatePartialMovementBackgroundProcess()
	{
		// Determine target tetra and animation target.
		Tetra targetTetra = this.parentTetra.NeighbourAtDirection((int)movingDirection);
		// The move starts from the current transform, which may be mid-rearrangement, rather than
		// from parentPosVector.
		Vector3 originalPos = this.gameObject.transform.position;
		Vector3 targetPos = this.parentTetra.GetJunctionVector((Direction)movingDirection);
		// Hook up the animation background process.
		BackgroundProcess bp = BackgroundProcessManager.GetNewProcess();
		bp.duration = PartialMovementDuration();
		bp.interpolator = new Interpolator(MathUtils.LinearInterpolation);
		bp.frameCall = delegate (float t)
			{
				gameObject.transform.position = MathUtils.InterpolateVector(originalPos, targetPos, t);
			};
		bp.finalCall = delegate ()
			{
				// Reparenting happens only when the animation finishes, so the charge counts
				// toward the old tetra for the whole move.
				Tetra exitingTetra = this.parentTetra;
				SetNewParent(targetTetra);
				GameEvents.SignalChargeLeftTetra(exitingTetra);
				// The counter was already incremented before Start, so 1 here means this was the
				// first step of the flow.
				if (this.partialMovementCounter == 1)
				{
					GameEvents.SignalChargeStartedFromTetra(this, exitingTetra);
				}
				this.flowing = false;
			};
		// Remember whether the current process is a partial move.
		flowing = true;
		partialMovementCounter++;
		bp.Start();
	}

	/// <summary>
	///  Determine duration of partial movement based on performance.
	/// </summary>
	private float PartialMovementDuration()
	{
		// Duration is mapped from measured FPS onto the min/max duration range; the final flag
		// clamps outside the FPS range.
		return MathUtils.MatchOnAnotherScale(FrameStatistics.FPS,
			GameConstants.CHARGE_PARTIAL_MOVEMENT_DURATION_MIN_FPS,
			GameConstants.CHARGE_PARTIAL_MOVEMENT_DURATION_MAX_FPS,
			GameConstants.CHARGE_PARTIAL_MOVEMENT_DURATION_MIN,
			GameConstants.CHARGE_PARTIAL_MOVEMENT_DURATION_MAX,
			true);
	}
}
