/*
 * Wraps a single Vector3 holding one camera position for a star.
 */
using UnityEngine;

public struct CameraPositionPerStar
{
	public Vector3 starCameraPosition;
}
