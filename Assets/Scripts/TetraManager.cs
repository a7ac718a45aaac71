/*
 * Holds a square grid of tetras and runs its play as a per-frame state machine in Update. COMMANDS
 * waits for a pending recalculation or a swipe, and RECALCULATE relinks neighbours and rebuilds
 * connections, chains and potentials. FLOW then moves charges in shared steps, and EFFECTS runs
 * each tetra's effect, going back to RECALCULATE while any effect asks for it. Colour and tetra
 * edits only raise recalculationRequested, which the next COMMANDS or EDIT pass takes up. Grids
 * move in and out as JSON through slots, stars and network events. Handlers subscribed in the
 * constructor receive game events, and the owner must call Update each frame.
 */
using Random = System.Random;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class TetraManager
{
    /// <summary>
    /// Display names for six grid states, looked up by GridStateAsString.
    /// </summary>
    public static Dictionary<GridState, string> GridStateString = new Dictionary<GridState, string>
    {
        {GridState.COMMANDS, "Commands"},
        {GridState.EDIT, "Editor"},
        {GridState.RECALCULATE, "Recalculate"},
        {GridState.FLOW, "Flow"},
        {GridState.REDISTRIBUTION, "Redistribution"},
        {GridState.EFFECTS, "Effects"},
    };

    private int gridSize = GameConstants.GRID_SIZE;
    /// <summary>
    /// Indexed [x, y] with x across and y down, since LinkTetrasToNeighbours treats y - 1 as UP.
    /// Empty cells hold null.
    /// </summary>
    private Tetra[,] tetraGrid = new Tetra[GameConstants.GRID_SIZE, GameConstants.GRID_SIZE];

    /// <summary>
    /// Rebuilt from scratch by CalculateChains on every recalculation; the flow and effect phases
    /// update their visuals.
    /// </summary>
    private List<TetraChain> chains;
    /// <summary>
    /// Raised by colour and tetra edits and by rotations. Update consumes it, starting a
    /// RECALCULATE pass in COMMANDS or an immediate recalculation in EDIT.
    /// </summary>
    private bool recalculationRequested;

    public GridState gridState;
    /// <summary>
    /// The last state sent through SignalNewGridState, so that listeners hear of each change once
    /// instead of every frame.
    /// </summary>
    public GridState lastSignaledGridState;
    public bool replayingMap;
    private int newMapIndex;
    /// <summary>
    /// True from the frame a flow starts until its charges stop. It guards the one-time choice of
    /// flow mode and the start of charge motion.
    /// </summary>
    private bool flowWasInitiated;
    /// <summary>
    /// Stored by HandleSwipePerformed. It is cleared when a flow ends, when a flow finds nothing to
    /// move, or when the editor is left.
    /// </summary>
    public Direction? swipeDirection;
    private FlowMode flowMode;
    public bool _locked;
    /// <summary>
    /// Raised by a level-skip event and consumed by the next COMMANDS pass that is allowed to check
    /// for game over.
    /// </summary>
    private bool levelSkipRequested;

    /// <summary>
    /// Subscribes the handlers in the EventHandlers region, so that loading, editor toggling,
    /// swipes, rotations, skips and network commands reach the manager through game events.
    /// </summary>
    public TetraManager()
    {
        GameEvents.ImmediateRecalculationRequested += HandleImmediateRecalculationRequested;
        GameEvents.TetraRotationEnded += HandleTetraRotationEnded;
        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.MapRequested += HandleMapRequested;
        GameEvents.EditorEnterExitRequested += HandleEditorEnterExitRequested;
        GameEvents.MapRestartRequested += HandleMapRestartRequested;
        GameEvents.SwipePerformed += HandleSwipePerformed;
        GameEvents.NetworkCommandDeserialize += HandleNetworkCommandDeserialize;
        GameEvents.NetworkCommandSerialize += HandleNetworkCommandSerialize;
        GameEvents.LevelSkipped += HandleLevelSkipRequest;
    }

    #region Properties

    /// <summary>
    /// Setting the lock also switches the colliders of all tetras present, so a locked grid ignores
    /// clicks. UpdateGridLockedState reassigns the lock on every unpaused frame in the game screen,
    /// which brings newly created tetras into line.
    /// </summary>
    public bool Locked
    {
        get { return this._locked; }
        set
        {
            this._locked = value;
            this.SetTetrasClickability(!value);
        }
    }

    /// <summary>
    /// Yields every cell coordinate in x-major order, (0,0), (0,1) … then (1,0), whether or not the
    /// cell holds a tetra.
    /// </summary>
    public static IEnumerable<XY> AllGridXYs
    {
        get
        {
            for (int x = 0; x < GameConstants.GRID_SIZE; x++)
                for (int y = 0; y < GameConstants.GRID_SIZE; y++)
                    yield return new XY() { X = x, Y = y };
        }
    }

    /// <summary>
    /// Uses the same x-major order but skips empty cells. The enumeration is lazy, so each pass
    /// reads the grid as it is at that moment, and the filtered properties below scan it again on
    /// every use.
    /// </summary>
    public IEnumerable<Tetra> AllTetras
    {
        get
        {
            for (int x = 0; x < this.gridSize; x++)
            {
                for (int y = 0; y < this.gridSize; y++)
                {
                    var tetra = this.tetraGrid[x, y];
                    if (tetra != null)
                        yield return this.tetraGrid[x, y];
                }
            }
        }
    }



    public IEnumerable<Tetra> AllAttractingTetras
    {
        get
        {
            return this.AllTetras.Where(tetra => tetra.IsAttracting);
        }
    }

    public IEnumerable<Tetra> AllPushingTetras
    {
        get
        {
            return this.AllTetras.Where(tetra => tetra.IsPushing);
        }
    }

    /// <summary>
    /// Flattens every tetra's charges. MovingCharges keeps only charges that still have a moving
    /// direction, which is what the FLOW phase waits on.
    /// </summary>
    public IEnumerable<Charge> AllCharges
    {
        get
        {
            foreach (var tetra in this.AllTetras)
                foreach (var charge in tetra.charges)
                    yield return charge;
        }
    }

    public IEnumerable<Charge> MovingCharges
    {
        get
        {
            foreach (var charge in this.AllCharges)
                if (charge.movingDirection != null)
                    yield return charge;
        }
    }
    #endregion Properties

    public string GridStateAsString
    {
        get
        {
            return TetraManager.GridStateString[this.gridState];
        }
    }

    #region Commands

    private void ResetGridState()
    {
        this.gridState = GridState.COMMANDS;
    }

    /// <summary>
    /// Only adventure mode fills the grid here. In other modes it stays empty after
    /// GameStartPreparations removes all tetras.
    /// </summary>
    private void FormNewGrid()
    {
        if (GameStateManager.InAdventureMode)
            this.LoadAdventureMap();
    }

    /// <summary>
    /// The tetra runs its own removal work before its cell is cleared. A recalculation is flagged
    /// because neighbours and chains change.
    /// </summary>
    public void RemoveTetra(Tetra tetra)
    {
        this.recalculationRequested = true;
        tetra.RemoveTetraOperations();
        this.tetraGrid[tetra.posX, tetra.posY] = null;
    }

    public void RemoveTetraAt(XY xy)
    {
        this.recalculationRequested = true;
        if (this.tetraGrid[xy.X, xy.Y] != null)
            this.RemoveTetra(this.tetraGrid[xy.X, xy.Y]);
    }

    private void RemoveAllTetras()
    {
        this.recalculationRequested = true;
        foreach (var tetra in this.AllTetras)
        {
            this.RemoveTetra(tetra);
        }
    }

    /// <summary>
    /// Any tetra already in the cell is removed first, so a cell never holds more than one tetra.
    /// </summary>
    public void CreateTetra(XY xy, List<int> colorList, Type effectType)
    {
        this.recalculationRequested = true;
        this.RemoveTetraAt(xy);
        this.tetraGrid[xy.X, xy.Y] = new Tetra(xy, colorList, effectType);
    }

    /// <summary>
    /// The recalculation flag is raised even when the cell is empty and nothing changes.
    /// </summary>
    public void CycleColor(XY xy, int direction)
    {
        this.recalculationRequested = true;
        var tetra = this.tetraGrid[xy.X, xy.Y];
        if (tetra != null) tetra.ChangeColorByOne(direction);
    }

    public void SetColorAt(XY xy, int direction, int color)
    {
        this.recalculationRequested = true;
        var tetra = this.tetraGrid[xy.X, xy.Y];
        if (tetra != null) tetra.SetColorAt(direction, color);
    }

    /// <summary>
    /// Unlike the colour commands, the charge and rotatability commands do not flag a
    /// recalculation. An empty cell is skipped.
    /// </summary>
    public void AddChargeAt(XY xy, bool passive = false)
    {
        var tetra = this.tetraGrid[xy.X, xy.Y];
        if (tetra == null) return;
        tetra.AddCharge(passive);
    }

    public void RemoveChargeAt(XY xy, bool passive = false)
    {
        var tetra = this.tetraGrid[xy.X, xy.Y];
        if (tetra == null) return;
        tetra.RemoveCharge(passive);
    }

    public void ToggleRotatableAt(XY xy)
    {
        var tetra = this.tetraGrid[xy.X, xy.Y];
        if (tetra == null) return;
        tetra.ToggleRotatable();
    }

    /// <summary>
    /// Colours the given directions of each listed tetra, picking a random colour from colorList
    /// for each direction, or 0 when the list is empty. With createConnections, only sides facing
    /// another listed tetra are coloured, and both facing sides get the same colour. Each such pair
    /// is visited from both ends; the second visit recolours both sides with a fresh pick, so the
    /// two sides still match.
    /// </summary>
    public void SetConnectorBatch(List<XY> xyList, List<int> colorList, List<int> directionList, bool createConnections = false)
    {
        foreach (var xy in xyList)
        {
            var tetra = this.tetraGrid[xy.X, xy.Y];
            if (tetra == null) continue;

            foreach (var direction in directionList)
            {
                var color = 0;
                if (colorList.Count > 0)
                    color = MathUtils.RandomPick(colorList);

                if (createConnections)
                {
                    var neighbour = tetra.Neighbours[direction];
                    if (neighbour == null) continue;
                    if (!xyList.Contains(neighbour.XY)) continue;

                    // Gives the opposite side: 0 pairs with 2 and 1 with 3, for example (1 + 2) %
                    // 4 = 3.
                    var mirroredDirection = (direction + 2) % 4;
                    tetra.SetColorAt(direction, color);
                    neighbour.SetColorAt(mirroredDirection, color);
                }
                else tetra.SetColorAt(direction, color);
            }
        }
    }

    #endregion Commands

    public override string ToString()
    {
        var output = string.Empty;
        foreach (var tetra in this.AllTetras)
            output = output + tetra.ToString();
        return output;
    }

    /// <summary>
    /// Writes charge counts row by row for the first five rows and columns. Half repulsors get R
    /// while repulsing and r otherwise; half attractors get A or a the same way.
    /// </summary>
    public string ChargesAsString()
    {
        var output = string.Empty;
        for (int y = 0; y <= 4; y++)
        {
            for (int x = 0; x <= 4; x++)
            {
                var tetra = this.tetraGrid[x, y];
                output = output + tetra.ChargeCount;
                if (tetra.HasEffect && tetra.effect.id == "half_repulsor")
                    output = output + (tetra.IsRepulsing ? "R" : "r");
                if (tetra.HasEffect && tetra.effect.id == "half_attractor")
                    output = output + (tetra.IsAttracting ? "A" : "a");
                output = output + ", ";
            }
            output = output + "\n";
        }
        return output;
    }

    public Tetra TetraAt(XY xy)
    {
        return this.tetraGrid[xy.X, xy.Y];
    }

    /// <summary>
    /// A linear scan over all chains that does not stop at the first match.
    /// </summary>
    private bool ChainsContain(Tetra tetra)
    {
        var ret = false;
        foreach (var chain in this.chains)
            if (chain.Contains(tetra))
                ret = true;
        return ret;
    }

    #region Queries
    public bool HasAnyOfCertainEffect(Type effectType)
    {
        return this.AllTetras.Any(tetra => tetra.ContainsEffectOfType(effectType));
    }

    /// <summary>
    /// When no tetra has that effect type, All returns true, so this reports activated for a grid
    /// without such effects. AnyOfCertainEffectAreActivated returns false in the same case.
    /// </summary>
    public bool AllOfCertainEffectAreActivated(Type effectType)
    {
        return this.AllTetras.Where(tetra => tetra.ContainsEffectOfType(effectType)).All(tetra => tetra.effect.isActivated);
    }

    public bool AnyOfCertainEffectAreActivated(Type effectType)
    {
        return this.AllTetras.Where(tetra => tetra.ContainsEffectOfType(effectType)).Any(tetra => tetra.effect.isActivated);
    }

    #endregion

    #region Chains
    /// <summary>
    /// Returns null when no chain holds the tetra. The chains reflect the grid as of the latest
    /// RecalculateGrid.
    /// </summary>
    public TetraChain ChainContainingTetra(Tetra tetra)
    {
        return chains.FirstOrDefault(chain => chain.Contains(tetra));
    }
    #endregion Chains

    #region Management

    /// <summary>
    /// Locks the grid while a regular game or the game-over screen is up and the grid is in any
    /// state other than COMMANDS.
    /// </summary>
    public void UpdateGridLockedState()
    {
        this.Locked = new List<GameState> { GameState.GAME_REGULAR, GameState.GAME_OVER }.Contains(GameStateManager.currentState)
            && this.gridState != GridState.COMMANDS;
    }

    private void AttemptSignalGridStateChange()
    {
        if (this.gridState != this.lastSignaledGridState)
        {
            this.lastSignaledGridState = gridState;
            GameEvents.SignalNewGridState(this.gridState);
        }
    }

    /// <summary>
    /// The phase blocks are separate ifs, so one frame can pass through several phases. For
    /// example, an edit with no attracting or pushing tetra and no swipe goes from COMMANDS to
    /// RECALCULATE to FLOW and back to COMMANDS in a single frame. Nothing advances outside the
    /// game screen or while the game is paused.
    /// </summary>
    public void Update()
    {
        if (!GameStateManager.InGameScreen || WorldScript.instance.playerData.IsGamePaused()) return;

        this.UpdateGridLockedState();

        // GridState.COMMANDS
        if (this.gridState == GridState.COMMANDS)
        {
            var gameEnded = false;
            // A real game-over status takes precedence over a pending level skip, which is
            // reported as a win with the skip flag set. Once the game ends, no recalculation or
            // swipe is taken up in that frame.
            if (GameStateManager.MayCheckForGameOverStatus)
            {
                var gameOverStatus = WorldScript.instance.mapConfiguration.GetGameOverStatus();
                if (gameOverStatus != GameOverStatus.NOT_OVER)
                {
                    GameEvents.SignalGameEnded(gameOverStatus, false);
                    GameStateManager.EnterNewState(GameState.GAME_OVER);
                    GameEvents.SignalGamePaused(true);
                    gameEnded = true;
                }
                else if(levelSkipRequested)
                {
                    GameEvents.SignalGameEnded(GameOverStatus.GAME_WIN, true);
                    GameStateManager.EnterNewState(GameState.GAME_OVER);
                    levelSkipRequested = false;
                    GameEvents.SignalGamePaused(true);
                    gameEnded = true;
                }
            }

            if (!gameEnded)
            {
                // A pending recalculation runs before the swipe: RECALCULATE goes on to FLOW in
                // this frame, with the swipe still set.
                if (this.recalculationRequested)
                {
                    this.recalculationRequested = false;
                    this.gridState = GridState.RECALCULATE;
                }
                else if (this.swipeDirection != null)
                    this.gridState = GridState.FLOW;
            }
        }

        // GridState.RECALCULATE
        if (this.gridState == GridState.RECALCULATE)
        {
            this.RecalculateGrid();
            this.gridState = GridState.FLOW;
            foreach (var chain in this.chains)
                chain.UpdateVisualsPreFlow();
            GameEvents.SignalGridWasRecalculated();
        }

        // GridState.FLOW
        if (this.gridState == GridState.FLOW)
        {
            // One-time setup for a flow. Every charge is reset, then the mode is chosen by
            // precedence: attracting tetras first, then pushing tetras, then a swipe. If none of
            // these applies there is nothing to move, so the swipe is dropped and the grid returns
            // to COMMANDS.
            if (!this.flowWasInitiated)
            {
                this.flowWasInitiated = true;

                foreach (var charge in this.AllCharges)
                    charge.ResetFlowVariables();

                if (this.AllAttractingTetras.Any())
                    this.flowMode = FlowMode.POTENTIAL;
                else if (this.AllPushingTetras.Any())
                    this.flowMode = FlowMode.PUSH;
                else if (this.swipeDirection != null)
                    this.flowMode = FlowMode.SWIPE;
                else
                {
                    this.swipeDirection = null;
                    this.flowWasInitiated = false;
                    this.gridState = GridState.COMMANDS;
                }

                // Reached only once a mode is chosen. The swipe direction is passed on in every
                // mode, so it can be null here in POTENTIAL or PUSH mode.
                if (this.flowWasInitiated)
                    foreach (var tetra in this.AllTetras)
                        tetra.SetChargesInMotion(this.swipeDirection, this.flowMode);
            }

            // Charges move in steps. New partial movements start only when no charge is still
            // flowing, so all moving charges begin each step together.
            if (this.flowWasInitiated && this.MovingCharges.Any())
            {
                if (!this.AllCharges.Any(c => c.flowing))
                    foreach (var charge in this.MovingCharges)
                        charge.AttemptNewPartialMovement(this.flowMode);
            }

            // The flow ends once no charge has a moving direction left, which can happen in the
            // same frame it started. The grid then moves on to EFFECTS.
            if (this.flowMode != FlowMode.NONE
                && this.flowWasInitiated
                && !this.MovingCharges.Any())
            {
                this.swipeDirection = null;
                this.flowWasInitiated = false;
                this.gridState = GridState.EFFECTS;
                GameEvents.SignalChargeFlowPerformed();
            }
        }

        // GridState.EFFECTS
        if (this.gridState == GridState.EFFECTS)
        {
            // If any effect asks for a repeat, the grid goes back through RECALCULATE and FLOW,
            // starting next frame. Otherwise it stays in EFFECTS, calling the effect updates again
            // each frame, until the EFFECTS_BATCH background processes finish.
            var repeat = EffectOperations();
            var processesRunning = BackgroundProcessManager.GroupProcessesRunning(BackgroundProcessGroupID.EFFECTS_BATCH);

            // set next gridState
            if (repeat)
                this.gridState = GridState.RECALCULATE;
            if (!repeat && !processesRunning)
                this.gridState = GridState.COMMANDS;

            foreach (var chain in this.chains)
                chain.UpdateVisualsPostFlow();
        }

        // Every tetra gets its per-frame update, whatever the grid state.
        foreach (var tetra in this.AllTetras)
            tetra.Update();

        // In the editor, edits are recalculated at once and never lead into a flow, because the
        // COMMANDS block that starts flows does not run while in EDIT.
        if (this.gridState == GridState.EDIT)
            if (this.recalculationRequested)
            {
                this.recalculationRequested = false;
                this.RecalculateGrid();
            }

        this.AttemptSignalGridStateChange();
    }

    /// <summary>
    /// Each tetra's effect update is called on the left of the OR, so every tetra runs even after
    /// another has asked for a repeat. Putting repeat first would short-circuit the remaining
    /// calls.
    /// </summary>
    private bool EffectOperations()
    {
        var repeat = false;
        foreach (var tetra in this.AllTetras)
            repeat = tetra.PerformEffectUpdate() || repeat;

        return repeat;
    }

    /// <summary>
    /// Neighbour links are refreshed first, since added or removed tetras change which cells border
    /// each other. Chains are rebuilt before potentials because CalculatePotentials walks the new
    /// chain list.
    /// </summary>
    public void RecalculateGrid()
    {
        this.LinkTetrasToNeighbours();
        this.CalculateConnections();
        this.CalculateChains();
        this.CalculatePotentials();
        GameEvents.SignalGridWasRecalculated();
    }

    /// <summary>
    /// Edge cells and empty cells leave their entries null; for example, a tetra at x = 0 has no
    /// LEFT neighbour.
    /// </summary>
    private void LinkTetrasToNeighbours()
    {
        for (int x = 0; x < this.gridSize; x++)
        {
            for (int y = 0; y < this.gridSize; y++)
            {
                var tetra = this.tetraGrid[x, y];
                if (tetra == null) continue;

                var neighbours = new Tetra[4];

                if (y > 0)
                    neighbours[(int)Direction.UP] = this.tetraGrid[x, y - 1];
                if (x < this.gridSize - 1)
                    neighbours[(int)Direction.RIGHT] = this.tetraGrid[x + 1, y];
                if (y < this.gridSize - 1)
                    neighbours[(int)Direction.DOWN] = this.tetraGrid[x, y + 1];
                if (x > 0)
                    neighbours[(int)Direction.LEFT] = this.tetraGrid[x - 1, y];

                tetra.SetNewNeighbours(neighbours);
            }
        }
    }

    private void CalculateConnections()
    {
        foreach (var tetra in this.AllTetras)
            tetra.SetConnectedBooleans();
    }

    /// <summary>
    /// Each tetra not yet in any chain seeds a new chain that FindLinkedTetras fills, and empty
    /// results are dropped. Because ChainsContain scans every chain for each tetra, the cost grows
    /// with the number of tetras times the number of chains.
    /// </summary>
    private void CalculateChains()
    {
        this.chains = new List<TetraChain>();
        foreach (var tetra in this.AllTetras)
        {
            if (!this.ChainsContain(tetra))
            {
                var chain = new TetraChain();
                tetra.FindLinkedTetras(chain);
                if (chain.Count > 0)
                    this.chains.Add(chain);
            }
        }
    }

    private void CalculatePotentials()
    {
        foreach (var chain in this.chains)
            chain.CalculatePotentials();
    }
    #endregion Management

    #region Helpers

    /// <summary>
    /// Resets to COMMANDS, clears the grid, loads the map and recalculates, then sets chain visuals
    /// before signalling that the map has started.
    /// </summary>
    private void GameStartPreparations()
    {
        this.ResetGridState();
        this.RemoveAllTetras();
        this.FormNewGrid();
        this.RecalculateGrid();

        foreach (var chain in this.chains)
            chain.UpdateVisualsPostFlow();
        GameEvents.SignalMapStarted();
    }
    #endregion Helpers

    #region Serialization
    /// <summary>
    /// Each tetra's game object must carry a Collider, whose enabled flag decides whether the tetra
    /// can be clicked.
    /// </summary>
    private void SetTetrasClickability(bool value)
    {
        foreach (var tetra in this.AllTetras)
        {
            var collider = tetra.gameObject.GetComponent<Collider>();
            collider.enabled = value;
        }
    }

    /// <summary>
    /// Flattens the grid x-major, putting cell (x, y) at index x * size + y; with a grid size of 5,
    /// cell (2, 3) lands at 13. Empty cells become null entries.
    /// </summary>
    private Tetra_JsonProxy[] TetraGridToOneDim()
    {
        var size = GameConstants.GRID_SIZE;
        var gridArray = new Tetra_JsonProxy[size * size];
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                var tetra = this.tetraGrid[x, y];
                gridArray[x * size + y] = tetra == null ? null : tetra.AsJsonProxy();
            }
        }
        return gridArray;
    }

    /// <summary>
    /// Reverses the flattening. A null entry, or one whose effect is null or empty, becomes an
    /// empty cell; every other entry is rebuilt as a new Tetra.
    /// </summary>
    private Tetra[,] TetraGridFromOneDim(Tetra_JsonProxy[] sourceArray)
    {
        var size = GameConstants.GRID_SIZE;
        var gridMatrix = new Tetra[size, size];
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                var tetraProxy = sourceArray[x * size + y];
                if (tetraProxy == null || string.IsNullOrEmpty(tetraProxy.effect))
                {
                    gridMatrix[x, y] = null;
                    continue;
                }
                gridMatrix[x, y] = new Tetra(tetraProxy);
            }
        }
        return gridMatrix;
    }

    /// <summary>
    /// Also broadcasts the JSON through SignalGridSerialized. HandleNetworkCommandSerialize
    /// discards the return value, so that event is its only output.
    /// </summary>
    public string Serialize()
    {
        var gridProxy = new GridRepresentation
        {
            gridSize = this.gridSize,
            tetraGrid = TetraGridToOneDim()
        };
        string gridJson = JsonUtility.ToJson(gridProxy);
        GameEvents.SignalGridSerialized(gridJson);
        return gridJson;
    }

    /// <summary>
    /// Clears the old tetras before swapping in the new array. The new grid is not relinked here,
    /// but the flag raised by RemoveAllTetras makes the next COMMANDS or EDIT pass do it.
    /// </summary>
    public void Deserialize(string gridJson)
    {
        this.RemoveAllTetras();
        var gridProxy = JsonUtility.FromJson<GridRepresentation>(gridJson);
        this.tetraGrid = TetraGridFromOneDim(gridProxy.tetraGrid);
        GameEvents.SignalGridDeserialized(gridJson);
    }

    public void SaveGridToSlot(int slot, string name = null)
    {
        WorldScript.instance.gameDatabase.SaveGridToSlot(slot, this.Serialize(), name);
    }

    public void LoadGridFromSlot(int slot)
    {
        this.Deserialize(WorldScript.instance.gameDatabase.LoadGridBySlot(slot));
    }

    /// <summary>
    /// Loads the stored JSON for a star's map, then reports the star, the map and the grid's
    /// sequence ID.
    /// </summary>
    public void LoadStarGrid(int starIndex, int map)
    {
        var storedGrid = WorldScript.instance.gameDatabase.LoadGridJSONByStarIndex(starIndex, map);
        var gridJson = storedGrid.grid_data;
        var sequenceID = storedGrid.sequenceID;
        this.Deserialize(gridJson);
        GameEvents.SignalGridCreated(starIndex, map, sequenceID);
    }

    /// <summary>
    /// Chooses the map to load from player progress. For example, with firstUnsolved 3,
    /// currentMapInStar 1, the last game won and five maps (last index 4), the current map advances
    /// to 2, which is loaded and stored as current. Replay mode is turned off when the map after
    /// the chosen one is not solved. The map loaded is the current map, not necessarily the first
    /// unsolved one.
    /// </summary>
    public void LoadAdventureMap()
    {
        var starIndex = WorldScript.instance.playerData.currentStarIndex;
        var firstUnsolved = WorldScript.instance.playerData.FirstUnsolvedMapAtStar(starIndex);
        var starSolved = WorldScript.instance.playerData.IsCurrentStarSolved();

        var currentMapInStar = WorldScript.instance.playerData.currentMapInStar;
        var lastMapIndexAtStar = WorldScript.instance.gameDatabase.MapCountInStar(starIndex) - 1;
        var gameWasWon = WorldScript.instance.playerData.gameWasWon;

        // it's neccessary because of the rare situation whe only one solved map remain unsolved
        if (currentMapInStar < firstUnsolved && gameWasWon)
        {
            if (currentMapInStar < lastMapIndexAtStar) currentMapInStar++;
        }

        if (!WorldScript.instance.playerData.IsSolved(starIndex, currentMapInStar + 1))
            WorldScript.instance.playerData.SetReplayMaps(false);

        firstUnsolved = currentMapInStar;

        WorldScript.instance.playerData.SetCurrentMapInStar(firstUnsolved);
        Debug.Log("Load game with Star: " + starIndex + " Map: " + firstUnsolved);
        this.LoadStarGrid(starIndex, firstUnsolved);
    }

    #endregion Serialization

    #region EventHandlers
    /// <summary>
    /// Recalculates at once, outside the state machine, and leaves the grid state unchanged.
    /// </summary>
    private void HandleImmediateRecalculationRequested()
    {
        this.RecalculateGrid();
    }

    /// <summary>
    /// The effect hears of the rotation first. The recalculation waits for the next COMMANDS pass.
    /// </summary>
    private void HandleTetraRotationEnded(Tetra tetra)
    {
        if (tetra.HasEffect)
            tetra.effect.OnRotation();
        this.recalculationRequested = true;
    }

    private void HandleMapRequested(int mapIndex)
    {
        this.newMapIndex = mapIndex;
    }

    /// <summary>
    /// Game start preparations run only in adventure mode, and only when GAME_REGULAR is entered
    /// from one of the tetra states.
    /// </summary>
    private void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (!GameStateManager.InGameScreen) return;

        if (GameStateManager.InAdventureMode && GameStateManager.tetraStates.Contains(oldState) && newState == GameState.GAME_REGULAR)
        {
            this.GameStartPreparations();
        }
    }

    /// <summary>
    /// Toggles only between COMMANDS and EDIT, so requests during a flow or during effects are
    /// ignored. Leaving the editor goes through RECALCULATE with the swipe cleared, so the edited
    /// grid is rebuilt and the flow that follows is not driven by a stale swipe.
    /// </summary>
    private void HandleEditorEnterExitRequested()
    {
        if (this.gridState == GridState.COMMANDS)
        {
            this.gridState = GridState.EDIT;
            GameEvents.SignalEditorStateEntered();
        }
        else if (this.gridState == GridState.EDIT)
        {
            this.gridState = GridState.RECALCULATE;
            this.swipeDirection = null;
            GameEvents.SignalEditorStateExited();
        }
    }

    /// <summary>
    /// Reloads the current star's current map from the database, discarding the grid's present
    /// state.
    /// </summary>
    private void HandleMapRestartRequested()
    {
        var starIndex = WorldScript.instance.playerData.currentStarIndex;
        var currentMap = WorldScript.instance.playerData.currentMapInStar;
        this.LoadStarGrid(starIndex, currentMap);
    }

    private void HandleSwipePerformed(Direction swipeDirection)
    {
        // Swipes are ignored unless the game is in regular or editor, unpaused play; the swipe is stored
        // and picked up by the next COMMANDS pass.
        if ((GameStateManager.currentState != GameState.GAME_REGULAR && GameStateManager.currentState != GameState.GAME_EDITOR) || WorldScript.instance.playerData.IsGamePaused()) return;
        this.swipeDirection = swipeDirection;
    }


    private void HandleNetworkCommandDeserialize(string json)
    {
        this.Deserialize(json);
    }

    private void HandleNetworkCommandSerialize()
    {
        this.Serialize();
    }


    /// <summary>
    /// Only raises the flag. The game ends, reported as a win, on the next COMMANDS pass that may
    /// check for game over.
    /// </summary>
    private void HandleLevelSkipRequest(int skipValue)
    {
        this.levelSkipRequested = true;
    }

    #endregion EventHandlers



}
