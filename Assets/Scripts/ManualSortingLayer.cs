/*
 * Applies the configured sorting layer and order to the renderer every frame, in edit mode too, so
 * inspector edits show at once.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class ManualSortingLayer : MonoBehaviour {

    public string sortingLayerName = "Default";
    public int orderInLayer;

    private Renderer r;
	private void Update()
    {
        if (r == null)
        {
            r = GetComponent<Renderer>();
        }

        r.sortingLayerName = sortingLayerName;
        r.sortingOrder = orderInLayer;
    }
}
