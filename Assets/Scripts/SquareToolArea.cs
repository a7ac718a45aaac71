/*
 * Tracks a rectangular editor selection between a pivot cell and a cursor cell and draws red
 * markers over it. GridEditor passes its cursor to Update each frame: an arrow press without Shift
 * moves the pivot and drops the cursor, while Shift+arrow sets the cursor, making the area in use.
 */
using System;
using System.Collections.Generic;

public class SquareToolArea
{
	public XY? pivot;
	public XY? cursor;
	private SelectionMarker[,] markers = new SelectionMarker[GameConstants.GRID_SIZE, GameConstants.GRID_SIZE];

	public SquareToolArea(XY startingPivot)
	{
		for (int i = 0; i < GameConstants.GRID_SIZE; i++)
		{
			for (int j = 0; j < GameConstants.GRID_SIZE; j++)
			{
				this.markers[i, j] = new SelectionMarker(i, j, GameConstants.EDITOR_SQUARETOOL_Z, UnityEngine.Color.red, GameConstants.EDITOR_SQUARETOOL_SIZE);
			}
		}
		this.pivot = startingPivot;
	}

	public bool InUse
	{
		get
		{
			// Both ends are needed; after ResetPivot the cursor is null, so the area stays unused
			// until a Shift+arrow press.
			return this.pivot != null && this.cursor != null;
		}
	}

	public List<XY> AllXYs()
	{
		List<XY> result = new List<XY>();

		if (this.pivot == null || this.cursor == null)
		{
			return result;
		}
		// Corners may be in any order; e.g. pivot (3,1) and cursor (1,2) give x 1..3, y 1..2, six
		// cells.
		int minX = Math.Min(this.pivot.Value.X, this.cursor.Value.X);
		int maxX = Math.Max(this.pivot.Value.X, this.cursor.Value.X);
		int minY = Math.Min(this.pivot.Value.Y, this.cursor.Value.Y);
		int maxY = Math.Max(this.pivot.Value.Y, this.cursor.Value.Y);

		for (int i = minX; i <= maxX; i++)
		{
			for (int j = minY; j <= maxY; j++)
			{
				result.Add(new XY { X = i, Y = j });
			}
		}
		return result;
	}

	public void ResetPivot(XY xy)
	{
		this.pivot = xy;
		this.cursor = null;
	}

	public void Update(XY editorCursorPos)
	{
		bool arrowKeyPressed = false;
		foreach (UnityEngine.KeyCode keycode in KeyCodeTools.ArrowCodes)
		{
			if (UnityEngine.Input.GetKeyDown(keycode))
			{
				arrowKeyPressed = true;
			}
		}
		if (arrowKeyPressed)
		{ if (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.LeftShift) && !UnityEngine.Input.GetKey(UnityEngine.KeyCode.RightShift))
			{
				this.ResetPivot(editorCursorPos);
			}
			else
			{
				this.cursor = editorCursorPos;
			}
		}
		this.UpdateVisuals();
	}

	private void UpdateVisuals()
	{
		List<XY> selectables = this.AllXYs();
		foreach (SelectionMarker marker in this.markers)
		{
			marker.SetStatus(selectables.Contains(marker.xy));
		}
	}
}
