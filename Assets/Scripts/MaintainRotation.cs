/*
 * Writes fixed world euler angles in LateUpdate, after Update scripts have run, so parent rotation
 * does not turn this object.
 */
using UnityEngine;

public class MaintainRotation : MonoBehaviour {

	public Vector3 eulerAngles;

    private void LateUpdate()
    {
        transform.eulerAngles = eulerAngles;
    }
}
