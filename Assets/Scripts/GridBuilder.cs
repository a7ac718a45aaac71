using UnityEngine;

/// <summary>
///  Central class for creating and storing Tetra Data.
/// </summary>
public static class GridBuilder
{

	/// <summary>
	///  Build an empty tetra grid of the configured size.
	/// </summary>
	public static Tetra[,] BuildTetraGrid()
	{
		// The array is returned with no entries filled in; CreateTetras and AssignEffects write
		// nothing into it.
		int size = GameConstants.GRID_SIZE;
		Tetra[,] tetraGrid = new Tetra[size, size];

		CreateTetras();
		AssignEffects();

		return tetraGrid;
	}

	static private void CreateTetras()
	{
		MapConfiguration mapConfiguration = WorldScript.instance.mapConfiguration;
	}

	static private void AssignEffects()
	{}
}
