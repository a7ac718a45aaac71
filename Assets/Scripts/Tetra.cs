/*
 * Represents one grid block with four coloured sides, an optional Effect, and lists of active and
 * passive Charges. The constructor builds its prefab GameObject and subscribes it to GameEvents,
 * so RemoveTetraOperations must be called before the block is dropped. Neighbours must be set by
 * SetNewNeighbours before SetConnectedBooleans, which derives the connected flags from facing
 * colours. ConnectedTetras, IsConnectedTo, FindLinkedTetras and StartRotation read those flags.
 * Update, called once per frame, works off pendingRotations: it starts the animator rotation,
 * waits for it to finish, then shifts the colour array and signals the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class Tetra {
	public GameObject gameObject;
	public Effect effect;
  /// <summary>
  /// Indexed by direction 0 to 3, where the opposite of direction d is (d + 2) % 4; slots with no
  /// neighbour hold null.
  /// </summary>
  private Tetra[] _neighbours;
  /// <summary>
  /// Stays null until SetConnectedBooleans first runs, so ToString, IsConnectedTo, ConnectedTetras
  /// and StartRotation must not be used before then.
  /// </summary>
  private bool[] connected;
  public int posX;
	public int posY;
	/// <summary>
	/// Counts completed quarter turns. It can read 4 until the next rotation starts and resets it
	/// to 0, and GetLocalDirectionIndex maps sides with it.
	/// </summary>
	public int rotation;
  /// <summary>
  /// Advanced by one, modulo 4, after each completed rotation, so it turns with the block.
  /// </summary>
  public int pushingDirection;
	/// <summary>
	/// Indexed by global direction. 0 means no connector, and a value n &gt; 0 shows connector type
	/// n - 1.
	/// </summary>
	public int[] colors = new int[4];
	public List<Charge> charges = new List<Charge>();
  public List<Charge> passiveCharges = new List<Charge>();
	private bool _rotatable = true;
	/// <summary>
	/// Queued quarter turns; UpdateRotation handles one at a time and decrements this only when the
	/// animation finishes.
	/// </summary>
	public int pendingRotations;
	private bool rotating;
	private int _rotationLayerIndex = -1;
	private float rotationTimeStart;

  public int storedLorePoints;
  public int potential;

	public Tetra(XY xy, List<int> colorList, Type effectType) : this(xy.X, xy.Y, colorList, effectType) {
	}

	public Tetra(XY xy, List<int> colorList, Type effectType, bool rotatable) : this(xy.X, xy.Y, colorList, effectType, rotatable, 0) {
	}

	public Tetra(int x, int y, List<int> colorList, Type effectType) : this(x, y, colorList, effectType, true) {
	}

	/// <summary>
	/// CreateGameObject must run before AssignColors, because SetColorAt reaches the connector
	/// visuals through the BlockVisuals component on that object. The block is rotatable only if
	/// both the argument and the effect type allow it.
	/// </summary>
	public Tetra(int x, int y, List<int> colorList, Type effectType, bool rotatable, int passiveCharge = 0, int lorePoints = 0) {
		posX = x;
		posY = y;
		this.ClearNeighbours();
		this.CreateGameObject(effectType);
		this.ResetColorArray();
		this.AssignColors(colorList);

		this.AssignEffect(effectType);

		this.Rotatable = rotatable && Effect.TypeIsRotatable(effectType);

		this.SetConstantVisuals();

    GameEvents.GridWasRecalculated += HandleGridWasRecalculated;
    GameEvents.TetraRotationStarted += HandleTetraRotationStarted;
    GameEvents.ChargeLeftTetra += HandleChargeLeftTetra;
    GameEvents.ChargeStartedFromTetra += HandleChargeStartedFromTetra;
    GameEvents.ChargeStoppedAtTetra += HandleChargeStoppedAtTetra;
    GameEvents.ChangeConnectorColor += HandleChangeConnectorColor;
	}

  /// <summary>
  /// Charges are added after the chained constructor has built the block; AddCharge drops any
  /// beyond the normal capacity. Rotation is copied straight from the proxy, without queueing an
  /// animation or cycling the colour array.
  /// </summary>
  public Tetra(Tetra_JsonProxy proxy) : this(proxy.x, proxy.y,
    proxy.colors.ToList(), Effect.EffectTypeByString[proxy.effect], proxy.rotatable,
    proxy.passiveCharge, proxy.lorePoints) {
    for (int i = 0; i < proxy.charge; i++) this.AddCharge();
    for (int i = 0; i < proxy.passiveCharge; i++) this.AddCharge(true);
    rotation = proxy.rotation;

    if (effect != null) effect.AfterTetraInstantiationProcedure(proxy);
  }

  public int AvailableChargeCount {
    get {
      // Counts only active charges flagged for reassignment; passive charges never count here.
      return charges.Count(c => c.availableForReassignment);
    }
  }

	public int ChargeCount {
		get {
			return charges.Count;
		}
	}

  public int PassiveChargeCount {
    get {
      return passiveCharges.Count;
    }
  }

  /// <summary>
  /// Builds a new list on each call, active charges first and then passive ones; IndexForCharge
  /// numbers charges in the same order.
  /// </summary>
  public List<Charge> AllCharges {
    get {

      List<Charge> total = new List<Charge>();
      total.AddRange(charges);
      total.AddRange(passiveCharges);
      return total;
    }
  }

	public bool Rotatable {
		get {
			return _rotatable;
		}
		set {
			_rotatable = value;
		}
	}

  public BlockVisuals BlockVisuals {
    get {
      if (_blockVisuals == null) {
        _blockVisuals = this.gameObject.GetComponent<BlockVisuals>();
      }
      return _blockVisuals;
    }
  }

  private List<ConnectorVisuals> ConnectorVisuals {
    get {
      return this.BlockVisuals.connectors;
    }
  }

	/// <summary>
	/// Lazily cached, with -1 meaning the animator has not been asked yet.
	/// </summary>
	private int RotationLayerIndex {
		get {
			if (this._rotationLayerIndex == -1) {
				_rotationLayerIndex = this.BlockVisuals.animator.GetLayerIndex("rotation");
			}
			return this._rotationLayerIndex;
		}
	}

  private BlockVisuals _blockVisuals;

	/// <summary>
	/// A normalizedTime below 1 means the current state on the rotation layer has not played
	/// through once.
	/// </summary>
	private bool RotationAnimationOngoing {
		get {
			return this.BlockVisuals.animator.GetCurrentAnimatorStateInfo(this.RotationLayerIndex).normalizedTime < 1;
		}
	}

	/// <summary>
	/// Grid cell (2,2) maps to the origin. For example, (3,2) gives (TETRA_DISTANCE, 0) and (2,3)
	/// gives (0, -TETRA_DISTANCE), so larger y goes down on screen.
	/// </summary>
	public static Vector3 centerCoordinatesForGridPos(int x, int y) {
		float xVal = ((float)(x - 2)) * GameConstants.TETRA_DISTANCE;
		float yVal = ((float)(y - 2)) * GameConstants.TETRA_DISTANCE;
		return new Vector3(xVal, -yVal);
	}

	public bool HasEffect {
		get {
			return this.effect != null;
		}
	}

	public bool IsAttracting {
		get {
			if (this.effect == null) return false;
			return this.effect.isAttractor;
		}
	}

	public bool IsRepulsing {
		get {
			if (this.effect == null) return false;
			return this.effect.isRepulsor;
		}
	}

	public bool IsPushing {
		get {
			if (this.effect == null) return false;
			return this.effect.isPusher;
		}
	}

	public bool trapsCharges {
		get {
			return this.effect != null && this.effect.trapsCharges;
		}
	}

	public Tetra[] Neighbours {
		get {
			return this._neighbours;
		}
		set {
			this._neighbours = value;
		}
	}

  public IEnumerable<Tetra> ConnectedTetras {
    get {
      for (int i = 0; i <= 3; i++) {
        if (this.connected[i] && this.Neighbours[i] != null) {
          yield return this.Neighbours[i];
        }
      }
    }
  }

	public XY XY {
		get {
			return new XY { X = posX, Y = posY };
		}
	}

  public TetraChain Chain { get {
      return WorldScript.instance.tetraManager.ChainContainingTetra(this);
    }
  }

  /// <summary>
  /// An effect's maximum replaces the normal capacity, even if it is lower.
  /// </summary>
  public int MaximumChargeCapacity {
    get {
      if (this.HasEffect) {
        return this.effect.maximumCharge;
      }
      return GameConstants.NORMAL_MAXIMUM_CHARGE_CAPACITY;
    }
  }

  public bool ChargeCapacityFull {
    get {
      return this.ChargeCount >= this.MaximumChargeCapacity;
    }
  }

	public override string ToString() {
		string output = String.Empty;
		output = output + "Tetra [" + posX + "," + posY + "] cols: ";
		foreach (int color in colors) {
			output = output + color;
		}
		output = output + ", effect: " + (this.effect == null ? "none" : this.effect.ToString());
    output = output + ", charge: " + this.charges.Count;
    output = output + ", passive charge: " + this.passiveCharges.Count;
    output = output + ", lore points: " + this.storedLorePoints;
    output = output + ", av. charge: " + this.charges.Count(charge => charge.availableForReassignment);
		output = output + ", max. charge: " + this.MaximumChargeCapacity;
		output = output + ", rotations: " + rotation;
		output = output + ", rotatable: " + Rotatable;
    output = output + ", potential: " + this.potential;
		output = output + ", conns: ";
		foreach (bool val in connected) {
			output = output + (val ? "Y" : "N") + " ";
		}
		if (this.ContainsActivatedEffect(typeof(Sink))) {
			output = output + " ACTIVE SINK ";
		}
		if (this.ContainsActivatedEffect(typeof(HalfAttractor))) {
			output = output + " ACTIVE HALF-ATTRACTOR ";
		}
		if (this.ContainsActivatedEffect(typeof(HalfRepulsor))) {
			output = output + " ACTIVE HALF-REPULSOR ";
		}
    output = output + " REPULSION " + this.potential + " ";
		return output + "\n";
	}

	public string CoordinatesToString() {
		return "[" + this.posX + "," + this.posY + "]";
	}

	/// <summary>
	/// Compares references and returns -1 when the given block is not one of the four neighbours.
	/// </summary>
	public int DirectionOfNeighbour(Tetra neighbour) {
		for (int i = 0; i < 4; i++) {
			Tetra neighbourFromDir = this.Neighbours[i];
			if (neighbourFromDir != null && neighbourFromDir == neighbour) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Both facing sides must carry the same nonzero colour. For example, direction 1 compares
	/// colors[1] here with the neighbour's colors[3], so 2 against 2 connects while 0 against 0
	/// does not.
	/// </summary>
	public bool IsConnectedInDirection(int direction) {
		Tetra neighbourFromDir = this.NeighbourAtDirection(direction);
		int directionFromNeighbour = (direction + 2) % 4;
		if (neighbourFromDir == null) {
			return false;
		} else if (this.GetColorAtDirection(direction) == 0 || neighbourFromDir.GetColorAtDirection(directionFromNeighbour) == 0) {
			return false;
		} else if (this.GetColorAtDirection(direction) == neighbourFromDir.GetColorAtDirection(directionFromNeighbour)) {
			return true;
		}
		return false;
	}

	public Tetra NeighbourAtDirection(int direction) {
		return this.Neighbours[direction];
	}

	private Vector3 GetPositionVector() {
		return centerCoordinatesForGridPos(this.posX, this.posY);
	}

	/// <summary>
	/// Returns the midpoint between the two block centres, or this block's own centre when there is
	/// no neighbour that way.
	/// </summary>
	public Vector3 GetJunctionVector(Direction direction) {
		Tetra neighbourFromDir = this.NeighbourAtDirection((int)direction);
		if (neighbourFromDir != null) {
			return 0.5f * (neighbourFromDir.GetPositionVector()) + 0.5f * (this.GetPositionVector());
		} else {
			return this.GetPositionVector();
		}
	}

	public int GetColorAtDirection(int direction) {
		return colors[direction];
	}

	/// <summary>
	/// Adding 4 keeps the result non-negative for rotation values 0 to 4. For example, with
	/// rotation 1, global direction 0 gives (0 - 1 + 4) % 4 = 3.
	/// </summary>
	public int GetLocalDirectionIndex(int globalDirection) {
		int output = globalDirection - rotation;
		output += 4;
		return output % 4;
	}

	/// <summary>
	/// Passive charges are numbered after the active ones, and an unknown charge gets 0. For
	/// example, with 2 active charges, the passive charge at list index 1 gets 3.
	/// </summary>
	public int IndexForCharge(Charge charge) {
		if (this.charges.Contains(charge)) {
			return this.charges.IndexOf(charge);
		} else if (this.passiveCharges.Contains(charge)) {
			return this.charges.Count + this.passiveCharges.IndexOf(charge);
		} else {
			return 0;
		}
	}

	/// <summary>
	/// position is 1-based, so it ranges from 1 to total. A total missing from CHARGE_POSITIONS
	/// gives the zero vector instead of a layout.
	/// </summary>
	public static Vector3 PositionForCharge(int position, int total) {
		Dictionary<int, List<Vector2>> dictionary = GameConstants.CHARGE_POSITIONS;
		if (dictionary.Keys.Contains(total)) {
			return dictionary[total][position - 1];
		} else {
			return Vector3.zero;
		}
	}

  /// <summary>
  /// The limit is checked against the normal capacity, not the effect's maximum, and only active
  /// charges are counted, even when adding a passive one. The stopped signal makes
  /// HandleChargeStoppedAtTetra lay out the other charges around the new one.
  /// </summary>
  public void AddCharge(bool passive = false) {
    if (this.ChargeCount < GameConstants.NORMAL_MAXIMUM_CHARGE_CAPACITY) {
      Charge newCharge = new Charge(this, passive);
      GameEvents.SignalChargeStoppedAtTetra(newCharge, this);
    }
  }

	/// <summary>
	/// Takes the most recently added charge from the chosen list, destroys it, then signals so the
	/// remaining charges are laid out again.
	/// </summary>
	public void RemoveCharge(bool passive = false) {
    List<Charge> chargeList = passive ? this.passiveCharges : this.charges;
		if (chargeList.Count == 0) { return; }
		Charge charge = chargeList.Last();
		charge.Destroy();
		chargeList.Remove(charge);
    GameEvents.SignalChargeStoppedAtTetra (charge, this);
  }

  /// <summary>
  /// Looks only in the active list. With destroyCharge false, the charge is detached but stays
  /// alive.
  /// </summary>
  public void RemoveCharge(Charge charge, bool destroyCharge = true) {
    if (charge != null && this.charges.Contains(charge)) {
      if (destroyCharge) charge.Destroy();
      this.charges.Remove(charge);
    }
  }

  /// <summary>
  /// SWIPE sends only the last charge that is not yet moving, and LINQ's Last throws if every
  /// charge already has a direction. POTENTIAL sends every active charge up. PUSH redirects only
  /// charges that have already moved this turn, and only on a pushing block. Afterwards, any charge
  /// with a direction is marked as moved this turn.
  /// </summary>
  public void SetChargesInMotion(Direction? swipeDirection, FlowMode flowMode) {
		if (this.ChargeCount == 0) return;
		if (flowMode == FlowMode.SWIPE) {
			if (swipeDirection == null) return;
			Charge charge = this.charges.Last(c => c.movingDirection == null);
			charge.movingDirection = swipeDirection;
		} else if (flowMode == FlowMode.POTENTIAL) {
      foreach (Charge charge in this.charges) {
        charge.movingDirection = Direction.UP;
      }
    } else if (flowMode == FlowMode.PUSH && this.IsPushing) {
      foreach (Charge charge in this.charges) {
        if (charge.hasMovedThisTurn) {
          charge.movingDirection = (Direction)this.pushingDirection;
        }
      }
    }
    foreach (Charge eachCharge in this.AllCharges) {
      if (eachCharge.movingDirection != null) eachCharge.hasMovedThisTurn = true;
    }
	}

  /// <summary>
  /// Moves every passive charge into the active list and shows it; the passive list is cleared
  /// afterwards, not during the loop.
  /// </summary>
  private void ActivatePassiveCharges() {
    if (this.passiveCharges.Count == 0) return;
    foreach (Charge charge in this.passiveCharges) {
      this.charges.Add(charge);
      charge.SetActive(true);
    }
    this.passiveCharges.Clear();
  }

  /// <summary>
  /// The charge that raised the event is skipped, since it is the one arriving or leaving.
  /// </summary>
  private void RearrangeChargePositions(Charge disregardCharge) {
    foreach (Charge charge in this.AllCharges) {
      if (disregardCharge != null && disregardCharge == charge) continue;
      charge.UpdateParentPosVector(true);
    }
  }

  public void ClearAllColors() {
		for (int side = 0; side < 4; side++) {
			SetColorAt(side, 0);
		}
	}

	/// <summary>
	/// The colour is stored under the global side, but the connector drawn is the one at the local
	/// index after rotation.
	/// </summary>
	public void SetColorAt(int side, int color) {
		colors[side] = color;
		int actualDirection = GetLocalDirectionIndex(side);
    ConnectorVisuals visual = this.ConnectorVisuals[actualDirection];
		if (color > 0) {
			visual.gameObject.SetActive (true);
			visual.SetConnectorType (color - 1);
		} else {
			visual.gameObject.SetActive (false);
		}
	}

	public void AssignColors(List<int> colorList) {
		int i = 0;
		foreach (int color in colorList) {
			this.SetColorAt(i, color);
			i++;
		}
	}

	/// <summary>
	/// Cycles through 0 to 4 and wraps, so 4 becomes (4 + 1) % 5 = 0, which hides the connector.
	/// </summary>
	public void ChangeColorByOne(int direction) {
		int colorCount = 4;
		colors[direction] = (colors[direction] + 1) % (colorCount + 1);
		this.RedrawConnectorColors();
	}

	/// <summary>
	/// Does nothing for effect types that may not rotate, so their flag stays as set at
	/// construction.
	/// </summary>
	public void ToggleRotatable() {
		if (this.effect != null && !Effect.TypeIsRotatable(this.effect.GetType())) return;
		this.Rotatable = !this.Rotatable;
		this.SetConstantVisuals();
	}

	public void ClearEffect() {
		if (this.effect != null) this.effect.Unsubscribe();
		this.effect = null;
	}

	/// <summary>
	/// NoEffect leaves effect null. Any other type must have a constructor that takes the Tetra.
	/// </summary>
	public void AssignEffect(System.Type effectType) {
		this.ClearEffect();
		if (effectType != typeof(NoEffect)) {
			this.effect = (Effect)Activator.CreateInstance(effectType, new object[] { this });
		}
	}

	/// <summary>
	/// Returns whether the effect's update asks for the grid to be recalculated; a block without an
	/// effect never asks.
	/// </summary>
	public bool PerformEffectUpdate() {
		if (this.effect != null) {
			this.effect.Update();
      return this.effect.gridRecalcRequired;
		}
    return false;
	}

	public bool ContainsEffectOfType(System.Type effectType) {
		return effect != null && effect.GetType() == effectType;
	}

  private bool ContainsActivatedEffect(System.Type effectType) {
    return this.ContainsEffectOfType(effectType) && this.effect.isActivated;
  }

	/// <summary>
	/// Falls back to the "block" prefab when the effect type has no entry. The TetraScript
	/// back-reference and the collider let clicks on the object reach this Tetra.
	/// </summary>
	void CreateGameObject(System.Type effectType) {
    string prefabString = "block";
    if (GameConstants.EFFECT_PREFAB_NAMES.ContainsKey(effectType)) {
      prefabString = GameConstants.EFFECT_PREFAB_NAMES[effectType];
    }
		GameObject blockObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Graphics/Prefabs/" + prefabString));
		gameObject = blockObject;
		blockObject.transform.Translate(GetPositionVector());
		blockObject.AddComponent<BoxCollider>();
		TetraScript tetraScript = blockObject.AddComponent<TetraScript>();
		tetraScript.tetra = this;
	}

	/// <summary>
	/// Redraws every connector from the colors array. Unlike SetColorAt it writes no colours, so it
	/// follows direct edits such as ChangeColorByOne.
	/// </summary>
	void RedrawConnectorColors() {
		for (int globalDirection = 0; globalDirection <= 3; globalDirection++) {
			int localDirection = this.GetLocalDirectionIndex (globalDirection);
			int color = this.colors[globalDirection];
      ConnectorVisuals cv = this.ConnectorVisuals[localDirection];
			cv.gameObject.SetActive (color != 0);
			if (color > 0) {
				cv.SetConnectorType (color - 1);
			}
		}
	}

  /// <summary>
  /// Markers follow the stored connected flags through IsConnectedTo, not a fresh colour
  /// comparison.
  /// </summary>
  public void RedrawConnectionMarkers() {
    for (int i = 0; i <= 3; i++) {
      Tetra tetraInDirection = this.Neighbours[i];
      bool connectedInDirection = this.IsConnectedTo(tetraInDirection);
      int localDirection = this.GetLocalDirectionIndex(i);
      this.SetVisualConnection(localDirection, connectedInDirection);
    }
  }

  /// <summary>
  /// Each handler added in the constructor is removed here; otherwise the static events would keep
  /// calling this block after its object is destroyed.
  /// </summary>
  public void RemoveTetraOperations() {
    foreach (Charge charge in this.AllCharges) charge.Destroy();
    GameEvents.GridWasRecalculated -= HandleGridWasRecalculated;
    GameEvents.TetraRotationStarted -= HandleTetraRotationStarted;
    GameEvents.ChargeLeftTetra -= HandleChargeLeftTetra;
    GameEvents.ChargeStartedFromTetra -= HandleChargeStartedFromTetra;
    GameEvents.ChargeStoppedAtTetra -= HandleChargeStoppedAtTetra;
    GameEvents.ChangeConnectorColor -= HandleChangeConnectorColor;
    this.ClearEffect();
    UnityEngine.Object.Destroy (this.gameObject);
  }

  private void UpdateChargePositions() {
    foreach (Charge charge in this.AllCharges) {
      charge.UpdatePosition();
    }
  }

	public void SetConstantVisuals() {
    this.BlockVisuals.SetRotateable(this.Rotatable);
	}

  /// <summary>
  /// Changes only the array, leaving the connector visuals stale; ForceConnectTo raises
  /// TetraColorChanged afterwards for this reason.
  /// </summary>
  public void SetColorAtDirection(int direction, int color) {
    colors[direction] = color;
  }

  /// <summary>
  /// Array.IndexOf returns the first direction holding this block.
  /// </summary>
  public bool IsConnectedTo(Tetra tetra) {
    if (tetra == null) return false;
    int tetraDir = Array.IndexOf(Neighbours, tetra);
    if (tetraDir == -1) {
      return false;
    }
    return connected[tetraDir];
  }

  /// <summary>
  /// Shifts every colour one direction forward. For example, [a,b,c,d] becomes [d,a,b,c].
  /// </summary>
  private void CycleColorArray() {
    // edit the array, this *doesn't* rotate the faces.
    int[] shiftedArray = new int[4];
    Array.Copy(colors, 0, shiftedArray, 1, 3);
    shiftedArray[0] = colors[3];
    colors = shiftedArray;
  }

	public void ResetColorArray() {
		colors = new int[4];
	}

  /// <summary>
  /// Makes the target's facing side match this block's colour, so the two sides meet the
  /// equal-colour rule; only the target is reported as changed.
  /// </summary>
  public void ForceConnectTo(Tetra target) {
    int dirToTarget = DirectionOfNeighbour(target);
    if (dirToTarget == -1) return;
    int dirFromTarget = (dirToTarget + 2) % 4;
    int colorToTarget = GetColorAtDirection(dirToTarget);
    target.SetColorAtDirection(dirFromTarget, colorToTarget);
    List<Tetra> tetrasAffectedByChanges = new List<Tetra>();
    tetrasAffectedByChanges.Add(target);
    GameEvents.SignalTetraColorChanged(tetrasAffectedByChanges);
  }

  public void SetNewNeighbours(Tetra[] neighbours) {
    this.Neighbours = neighbours;
  }

  /// <summary>
  /// The first call allocates the flags and raises no new-connection signals. Later calls signal
  /// each direction that switches from unconnected to connected. The cast assumes Direction is
  /// int-based with values usable as indices 0 to 3.
  /// </summary>
  public void SetConnectedBooleans() {
    bool firstSetup = false;
    if (this.connected == null) {
      firstSetup = true;
      this.connected = new bool[4];
    }
    foreach (int dir in (int[])(Enum.GetValues(typeof(Direction)))) {
      bool prevConnected = connected[dir];
      bool newConnected = this.IsConnectedInDirection(dir);
      this.connected[dir] = newConnected;
      if (!prevConnected && newConnected && !firstSetup) {
        GameEvents.SignalNewConnectionWasMade();
      }
    }
  }

  /// <summary>
  /// Depth-first walk over connected neighbours. The Contains check stops revisits, so cycles in
  /// the grid end the recursion.
  /// </summary>
  public void FindLinkedTetras(List<Tetra>listToFill) {
    if (!listToFill.Contains(this)) {
      listToFill.Add(this);
      foreach (Tetra neighbour in this.Neighbours) {
        if (neighbour != null && IsConnectedTo(neighbour)) {
          neighbour.FindLinkedTetras(listToFill);
        }
      }
    }
  }

  private void ClearNeighbours() {
    this.Neighbours = new Tetra[4];
  }

  void SetVisualConnection(int direction, bool status) {
    ConnectorVisuals cvs = this.ConnectorVisuals[direction];
    cvs.SetConnectionStatus(status);
  }

	void SetAllVisualConnections(bool status) {
		for (int i = 0; i <= 3; i++) {
      this.SetVisualConnection(i, status);
		}
	}

  /// <summary>
  /// The proxy shares this block's colors array rather than a copy. Rotation is written only when
  /// the effect asks for it, and otherwise keeps the proxy's default.
  /// </summary>
  public Tetra_JsonProxy AsJsonProxy() {
    Tetra_JsonProxy proxy = new Tetra_JsonProxy();
    proxy.x = this.posX;
    proxy.y = this.posY;
    proxy.colors = this.colors;
    proxy.effect = this.HasEffect ? this.effect.id : "no_effect";
    proxy.charge = this.ChargeCount;
    proxy.passiveCharge = this.PassiveChargeCount;
    proxy.rotatable = this.Rotatable;
    if (this.effect != null && this.effect.storeRotationInformation)
      proxy.rotation = this.rotation;

    if (this.effect != null)
      this.effect.AfterTetraProxyCreationProcedure(proxy);

    return proxy;
  }

	/// <summary>
	/// While the game is paused, neither rotation nor charge movement advances.
	/// </summary>
	public void Update() {
    if (WorldScript.instance.playerData.IsGamePaused()) return;

    this.UpdateRotation();
		this.UpdateChargePositions();
	}

	/// <summary>
	/// A stored rotation of 4 wraps to 0 here. All connections are cleared at the start of the
	/// turn, and neighbours clear their facing side through HandleTetraRotationStarted.
	/// </summary>
	void StartRotation() {
		if (this.rotation == 4) {
			this.rotation = 0;
		}
    this.BlockVisuals.Rotate();
		GameEvents.SignalTetraRotationStarted(this);
    this.rotating = true;
		if (this.connected.Any(conn => conn)) GameEvents.SignalConnectionBroken();
    this.SetAllVisualConnections(false);
		this.connected = new bool[4];
	}

  private void PostRotationEffects() {
    if (ContainsEffectOfType(typeof(HalfAttractor)) || ContainsEffectOfType(typeof(HalfRepulsor))) {
      this.BlockVisuals.Use();
    }
  }

	/// <summary>
	/// Works in two steps per quarter turn: one call starts the rotation, and a later call, once
	/// the animation has finished, commits it by bumping rotation, decrementing the queue and
	/// cycling the colours.
	/// </summary>
	void UpdateRotation() {
		if (this.pendingRotations <= 0) {
			return;
		} else if (!this.rotating) {
			this.StartRotation();
		} 
		else if (!this.RotationAnimationOngoing) {
			this.rotating = false;
			this.rotation++;
			this.pendingRotations--;
      this.pushingDirection = (this.pushingDirection + 1) % 4;
      this.CycleColorArray();
      this.PostRotationEffects();
			GameEvents.SignalTetraRotationEnded(this);
		}
	}

  private void HandleGridWasRecalculated() {
    this.RedrawConnectionMarkers();
  }

  /// <summary>
  /// When a neighbour starts turning, only the side facing it is disconnected and its marker
  /// hidden.
  /// </summary>
  private void HandleTetraRotationStarted(Tetra tetra) {
    if (tetra == this) return;
    int relativeDir = DirectionOfNeighbour(tetra);
    if (relativeDir == -1) return; // not a neighbour
    SetVisualConnection(GetLocalDirectionIndex(relativeDir), false);
    this.connected[relativeDir] = false;
  }

  /// <summary>
  /// When a charge leaves this block, the passive charges become active.
  /// </summary>
  private void HandleChargeLeftTetra(Tetra tetra) {
    if (tetra != this) return;
    ActivatePassiveCharges();
  }

  private void HandleChargeStoppedAtTetra(Charge charge, Tetra tetra) {
    if (tetra != this) return;
    RearrangeChargePositions(charge);
  }

  private void HandleChargeStartedFromTetra(Charge charge, Tetra tetra) {
    if (tetra != this) return;
    RearrangeChargePositions(charge);
  }

  /// <summary>
  /// Skips the refresh if the object is gone or has no connector list.
  /// </summary>
  private void HandleChangeConnectorColor() {
    if (this.gameObject != null && this.ConnectorVisuals != null) {
      foreach (ConnectorVisuals connector in this.ConnectorVisuals) {
        if (connector != null) {
          connector.RefreshVisualColor();
        }
      }
    }
  }
}
