/*
 * Holds a grid size and an array of tetra proxies, and prints the proxies one per line after a
 * leading newline.
 */
using System;
using UnityEngine;

[Serializable]
public class GridRepresentation
{
    public int gridSize { get; set; }
    public Tetra_JsonProxy[] tetraGrid;

    public override string ToString()
    {
        string retval = "\n";
        foreach (var tetra in tetraGrid)
            retval += tetra + "\n";
        return retval;
    }
}
