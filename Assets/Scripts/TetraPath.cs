/*
 * Stores a path as an ordered list of tetras and prints their XY coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of connected tetras.
/// </summary>
public class TetraPath : List<Tetra>
{
    private List<Vector3> vectorList;

    public TetraPath() : base() { }

    public TetraPath(List<Tetra> sourceList) : base(sourceList) { }

    public override string ToString()
    {
        string collapsedString = string.Empty;

        // Every entry gets a trailing ", ", including the last one, and an empty path prints an
        // empty string.
        foreach (Tetra tetra in this)
            collapsedString += tetra.XY.ToString() + ", ";

        return collapsedString;
    }

}
