/*
 * Shows star maps by their list position: one call hides them all, the other leaves only the map
 * at the given index active.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarMapContainerScript : MonoBehaviour
{
    public List<GameObject> starmaps;

    public void DeactivateAllStarMaps()
    {
        foreach (var starmap in this.starmaps)
            starmap.SetActive(false);
    }

    public void ActivateStarMap(int starMapIndex)
    {
        for (int i = 0; i < this.starmaps.Count; i++)
            this.starmaps[i].SetActive(i == starMapIndex);
    }
}
