/*
 * Tilts the object's forward direction slightly toward a smoothed input vector each frame. The
 * input comes from the accelerometer on devices that have one, and from the arrow keys otherwise.
 */
using UnityEngine;

public class BackgroundCameraRotator : MonoBehaviour {

    private Vector3 acceleration = Vector3.zero;
    private Vector3 vel;

    private void Start()
    {
    }

    private void Update () {
        Vector3 newAcceleration;

        if (!SystemInfo.supportsAccelerometer)
        {
            newAcceleration = Vector3.zero;

            if (Input.GetKey(KeyCode.LeftArrow))
            {
                newAcceleration += new Vector3(1, 0, 0);
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                newAcceleration += new Vector3(-1, 0, 0);
            }
            if (Input.GetKey(KeyCode.UpArrow))
            {
                newAcceleration += new Vector3(0, 1, 0);
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                newAcceleration += new Vector3(0, -1, 0);
            }
        }
        else
        {
            newAcceleration = new Vector3(-Input.acceleration.x*3, -Input.acceleration.z, -Input.acceleration.y);
        }

        // vel carries SmoothDamp's velocity between frames; the 0.5 s smooth time makes sudden key
        // presses ease in.
        acceleration = Vector3.SmoothDamp(acceleration, newAcceleration, ref vel, 0.5f);

        // Blends 90% straight ahead with 10% input: with the left arrow fully settled the result
        // is (0.1, 0, 0.9) normalized, about a 6.3° tilt.
        transform.forward = (Vector3.forward * 0.9f + acceleration * 0.1f).normalized;
    }
}
