using UnityEngine;
using System;

public class AspectRatioLocationModifier : MonoBehaviour {

	// Level panel positions for 4:3 (1.333f) and 16:9 (1.7777f)
	public Vector3 LocalPosition4By3;
	public Vector3 LocalPosition16By9;

	// Use this for initialization
	void Start () {

	}
    
	// Update is called once per frame
	void Update () {
		// Orientation-independent ratio, for example 1920x1080 gives 1.777.
		var screenLength = (float)Math.Max(Screen.width, Screen.height);
		var screenShorter = (float)Math.Min(Screen.width, Screen.height);
		var aspectRatio = screenLength / screenShorter;

		// Interpolates between the two panel positions by ratio, from 4:3 to 16:9.
		var targetPosition = MathUtils.MatchOnAnotherScale(aspectRatio, 4f/3f, 16f/9f, this.LocalPosition4By3, this.LocalPosition16By9, true);

		gameObject.transform.localPosition = targetPosition;
    } 
}
