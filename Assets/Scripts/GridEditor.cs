using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridEditor
{
	public string[] memorySlots = new string[GameConstants.MEMORY_SLOT_COUNT];

	/// <summary>
	///  Tetra counts for each memory slot.
	/// </summary>
	public int[] tetraCounts = new int[GameConstants.MEMORY_SLOT_COUNT];

	/// <summary>
	///  Selection markers to indicate toggled tetras.
	/// </summary>
	private SelectionMarker[,] selectionMarkers = new SelectionMarker[GameConstants.GRID_SIZE, GameConstants.GRID_SIZE];

	/// <summary>
	///  Indicator object.
	/// </summary>
	private GameObject editorIndicator;

	/// <summary>
	///  Position of editor cursor.
	/// </summary>
	private XY cursorPos;

	/// <summary>
	///  Specific selector which creates mass selections.
	/// </summary>
	private SquareToolArea squareToolArea;

	/// <summary>
	///  Editor restart point.
	///  Memory in its own right.
	/// </summary>
	private string editorGridRestartPoint;

	/// <summary>
	///  All selection markers of the grid.
	/// </summary>
	private IEnumerable<SelectionMarker> AllSelectionMarkers
	{
		get
		{
			for (int i = 0; i < GameConstants.GRID_SIZE; i++)
			{
				for (int j = 0; j < GameConstants.GRID_SIZE; j++)
				{
					yield return this.selectionMarkers[i, j];
				}
			}
		}
	}

	public GridEditor()
	{
		// cursorPos is still at its default here, so the pivot starts at the default XY.
		squareToolArea = new SquareToolArea(cursorPos);

		// Instantiate markers
		for (int i = 0; i < GameConstants.GRID_SIZE; i++)
		{
			for (int j = 0; j < GameConstants.GRID_SIZE; j++)
			{
				this.selectionMarkers[i, j] = new SelectionMarker(i, j, GameConstants.EDITOR_TOGGLE_Z, UnityEngine.Color.green, GameConstants.EDITOR_TOGGLE_SIZE);
			}
		}

		// Event handlers
		GameEvents.EditorStateEntered += HandleEditorStateEntered;
		GameEvents.EditorStateExited += HandleEditorStateExited;
		GameEvents.EnteredGameState += HandleEnteredGameState;
		GameEvents.TetraRotationEnded += HandleTetraRotationEnded;
		GameEvents.GridSerialized += HandleGridSerialized;
		GameEvents.GridDeserialized += HandleGridDeserialized;
	}

	public void EscRemoval()
	{
		this.ClearSelections();
	}

	/// <summary>
	/// Helper function to get marker at a particular XY.
	/// Used to access the XY from the editor marker array.
	/// </summary>
	private SelectionMarker GetMarkerAt(XY xy)
	{
		return this.selectionMarkers[xy.X, xy.Y];
	}

	/// <summary>
	///  Helper function to get marker under the Editor cursor.
	/// </summary>
	private SelectionMarker GetMarkerAtCursor()
	{
		return this.GetMarkerAt(cursorPos);
	}

	/// <summary>
	///  Test to tell if any selection markers are enabled in grid.
	/// </summary>
	private bool AnyTetraIsToggled()
	{
		return this.AllSelectionMarkers.Any(marker => marker.Status);
	}

	/// <summary>
	///  Figure out what tetras to apply editor actions to.
	///  (so that I can write less code overall)
	/// </summary>
	private List<XY> OperationTargets()
	{
		// The rectangle tool takes priority over toggled markers, and both take priority over the
		// single cursor cell.
		if (squareToolArea.InUse)
		{
			return squareToolArea.AllXYs();
		}
		if (this.AnyTetraIsToggled())
		{
			return AllSelectionMarkers.Where(marker => marker.Status).Select(marker => marker.xy).ToList();
		}
		return new List<XY> { cursorPos };
	}

	public void ToggleAtCursor()
	{
		GetMarkerAtCursor().ToggleStatus();
	}

	public void ClearSelections()
	{
		foreach (SelectionMarker marker in this.selectionMarkers)
		{
			marker.SetStatus(false);
		}
	}

	public void SelectAll()
	{
		foreach (SelectionMarker marker in this.selectionMarkers)
		{
			marker.SetStatus(true);
		}
	}

	public void InvertSelection()
	{
		foreach (SelectionMarker marker in this.selectionMarkers)
		{
			marker.ToggleStatus();
		}
	}

	public void MoveHorizontally(int amount)
	{
		// The cursor is clamped to 0..GRID_SIZE-1 so GetMarkerAt always indexes inside the array.
		MathUtils.BoundedAdd(ref this.cursorPos.X, amount, 0, GameConstants.GRID_SIZE - 1);
		UpdateIndicatorObject();
	}

	public void MoveVertically(int amount)
	{
		MathUtils.BoundedAdd(ref this.cursorPos.Y, amount, 0, GameConstants.GRID_SIZE - 1);
		UpdateIndicatorObject();
	}

	public void SetConnectors(List<int> colorList, List<int> directionList, bool connect = false)
	{
		WorldScript.instance.tetraManager.SetConnectorBatch(
			this.OperationTargets(), colorList, directionList, connect);
	}

	public void JsonToClipboard()
	{
		GUIUtility.systemCopyBuffer = WorldScript.instance.tetraManager.Serialize();
	}

	public void JsonFromClipboard()
	{
		WorldScript.instance.tetraManager.Deserialize(GUIUtility.systemCopyBuffer);
	}

	public int SlotsInUse()
	{
		int count = 0;
		for (int i = 0; i < GameConstants.MEMORY_SLOT_COUNT; i++)
		{
			if (this.memorySlots[i] != null)
			{
				count++;
			}
		}
		return count;
	}

	public void WriteToSlot(int i)
	{
		this.memorySlots[i] = WorldScript.instance.tetraManager.Serialize();
		this.tetraCounts[i] = WorldScript.instance.tetraManager.AllTetras.Count();

		GameEvents.SignalEditorMemorySlotsModified();
	}

	public void ReadSlot(int i)
	{
		WorldScript.instance.tetraManager.Deserialize(this.memorySlots[i]);
	}

	public void DeleteSlot(int i)
	{
		// The slot is cleared before the shift; if i is the last slot, the loop does not run and
		// the slot stays null.
		this.memorySlots[i] = null;

		// Shift the following slots down by one and clear the last slot.
		for (int j = i; j < GameConstants.MEMORY_SLOT_COUNT - 1; j++)
		{
			// Each slot takes the next one's layout and tetra count together, so the two arrays
			// stay aligned.
			this.memorySlots[j] = this.memorySlots[j + 1];
			this.tetraCounts[j] = this.tetraCounts[j + 1];
		}
		this.memorySlots[GameConstants.MEMORY_SLOT_COUNT - 1] = null;
		this.tetraCounts[GameConstants.MEMORY_SLOT_COUNT - 1] = 0;

		GameEvents.SignalEditorMemorySlotsModified();
	}

	public void DuplicateSlot(int i)
	{
		Debug.Log("duplicate slot");
		// Shift slots after i up by one, starting from the end.
		for (int j = GameConstants.MEMORY_SLOT_COUNT - 1; j > i; j--)
		{
			Debug.Log("Copying " + (j - 1) + " -> " + j);
			this.memorySlots[j] = this.memorySlots[j - 1];
			this.tetraCounts[j] = this.tetraCounts[j - 1];
		}
		GameEvents.SignalEditorMemorySlotsModified();
	}

	public void WriteTetraInfo()
	{
		Tetra tetra = WorldScript.instance.tetraManager.TetraAt(cursorPos);
		if (tetra == null)
		{
			Debug.Log("Tile is null");
		}
		else
		{
			Debug.Log(tetra);
		}
	}

	public void Update()
	{
		if (GameStateManager.currentState != GameState.GAME_EDITOR)
		{
			return;
		}

		this.squareToolArea.Update(this.cursorPos);
	}

	private void UpdateIndicatorObject()
	{
		Vector3 pos = Tetra.centerCoordinatesForGridPos(this.cursorPos.X, this.cursorPos.Y);
		pos.z = GameConstants.EDITOR_CURSOR_Z;

		// Before the editor is first entered there is no indicator yet; the position is applied
		// when it is created from cursorPos.
		if (editorIndicator != null)
		{
			editorIndicator.transform.position = pos;
		}
	}

	private void HandleEditorStateEntered()
	{
		if (editorIndicator == null)
		{
			editorIndicator = MeshTools.CreateEditorIndicator(cursorPos, GameConstants.EDITOR_CURSOR_SIZE, GameConstants.EDITOR_CURSOR_Z);
		}
	}

	private void HandleEditorStateExited()
	{
		// Save working current picture before exiting.
		this.editorGridRestartPoint = WorldScript.instance.tetraManager.Serialize();
		UnityEngine.Object.Destroy(this.editorIndicator);
	}

	/// <summary>
	///  Recalculate entire grid when tetra rotation ends.
	///  Function call is a bit wasteful, but as this is the editor it's okay.
	/// </summary>
	private void HandleTetraRotationEnded(Tetra tetra)
	{
		WorldScript.instance.tetraManager.RecalculateGrid();
	}

	/// <summary>
	/// Any serialize or deserialize, including clipboard and memory slots, also replaces the
	/// restart point.
	/// </summary>
	private void HandleGridSerialized(string json)
	{
		this.editorGridRestartPoint = json;
	}

	private void HandleGridDeserialized(string json)
	{
		this.editorGridRestartPoint = json;
	}

	/// <summary>
	///  Update restart point after test play.
	///  Because otherwise win progress is clobbered.
	/// </summary>
	private void HandleEnteredGameState(GameState oldState, GameState newState)
	{
		// Test play changes the grid; restoring it on the way back keeps the editor layout from
		// being overwritten by play results.
		if (GameStateManager.UsingEditor
			&& oldState == GameState.GAME_OVER
			&& newState == GameState.GAME_EDITOR)
		{
			WorldScript.instance.tetraManager.Deserialize(this.editorGridRestartPoint);
		}
	}

	/// <summary>
	///  Create new tetras at the operation targets.
	/// </summary>
	public void CreateNewTetra(Type effectType)
	{
		List<XY> affectedTiles = this.OperationTargets();
		// New tetras start with color 0 in all four directions.
		List<int> starterColors = new List<int> { 0, 0, 0, 0 };
		foreach (XY xy in affectedTiles)
		{
			WorldScript.instance.tetraManager.CreateTetra(xy, starterColors, effectType);
		}
	}

	public void RemoveTetra()
	{
		List<XY> affectedTiles = this.OperationTargets();
		foreach (XY xy in affectedTiles)
		{
			WorldScript.instance.tetraManager.RemoveTetraAt(xy);
		}
	}

	public void CycleColorAt(int dir, bool clear)
	{
		// clear sets the color to 0 only at the cursor cell, ignoring any selection.
		if (clear)
		{
			WorldScript.instance.tetraManager.SetColorAt(this.cursorPos, dir, 0);
		}
		else
		{
			WorldScript.instance.tetraManager.CycleColor(this.cursorPos, dir);
		}
	}

	public void AddCharge(bool passive = false)
	{
		foreach (XY xy in OperationTargets())
		{
			WorldScript.instance.tetraManager.AddChargeAt(xy, passive);
		}
	}

	public void RemoveCharge(bool passive = false)
	{
		foreach (XY xy in OperationTargets())
		{
			WorldScript.instance.tetraManager.RemoveChargeAt(xy, passive);
		}
	}

	public void ToggleRotatable()
	{
		foreach (XY xy in this.OperationTargets())
		{
			WorldScript.instance.tetraManager.ToggleRotatableAt(xy);
		}
	}
}
