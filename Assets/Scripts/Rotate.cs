/*
 * Spins the object about y at 100 degrees per second, starting from its initial euler angles.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	private Vector3 angle;

	private void Start()
	{
		angle = transform.eulerAngles;

	}
	private void Update () {
		angle.y = angle.y + Time.deltaTime * 100;

		transform.eulerAngles = angle;
	}

}
