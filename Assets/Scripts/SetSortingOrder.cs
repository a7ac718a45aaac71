/*
 * Rounds order and applies it to the renderer every frame, in edit mode too; for example, 2.6
 * becomes 3.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSortingOrder : MonoBehaviour {
    public float order;
    private Renderer r;
    private void Update()
    {
        if (r == null)
        {
            r = GetComponent<Renderer>();
        }

        r.sortingOrder = Mathf.RoundToInt(order);
    }
}
