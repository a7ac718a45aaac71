/*
 * Copies the set sorting layer name and order onto the trail renderer once, at start.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
    public TrailRenderer trailRenderer;
    public string sortingLayerName;
    public int orderInLayer;

    void Start()
    {
        this.trailRenderer.sortingLayerName = this.sortingLayerName;
        this.trailRenderer.sortingOrder = this.orderInLayer;
    }
}
