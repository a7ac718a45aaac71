/*
 * Draws a two-point line between two transforms every frame, in edit mode too, widening each end
 * as its z moves from 0 toward -20.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class DestinationConnector : MonoBehaviour {

    public Transform startTransform;
    public Transform endTransform;


    private LineRenderer lr;

    private void Update()
    {
        if (startTransform == null || endTransform == null)
            return;

        if (lr == null)
        {
            lr = GetComponent<LineRenderer>();
        }

        lr.SetVertexCount(2);
        lr.SetPosition(0, startTransform.position);
        lr.SetPosition(1, endTransform.position);

        lr.SetWidth(Width(startTransform.position.z), Width (endTransform.position.z));
    }

	/// <summary>
	/// z 0 gives 0.15, z -10 gives 0.575, and z -20 or below gives 1.0. InverseLerp clamps, so any
	/// positive z gives 0.15.
	/// </summary>
	float Width(float z)
    {
        return Mathf.Lerp(0.15f, 1.0f, Mathf.InverseLerp(0, -20.0f, z));
    }
}
