/*
 * Gives each renderer a random "_Offset" with x and y in [-1, 1]; reading .material makes a
 * per-renderer material copy.
 */
using UnityEngine;

public class RandomOffset : MonoBehaviour {

	// Use this for initialization
	void Awake () {

        GetComponent<Renderer>().material.SetVector("_Offset", new Vector4(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), 0, 0));

	}
}
