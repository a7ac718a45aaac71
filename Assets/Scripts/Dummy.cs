/*
 * Shows one of two object groups at a time: ToggleMap shows map and hides menu, ToggleMenu does
 * the reverse, and Start shows the menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dummy : MonoBehaviour {

	public List<GameObject> menu;
	public List<GameObject> map;

	// Use this for initialization
	void Start () {
		ToggleMenu ();
	}

	public void ToggleMap()
	{
		foreach(GameObject g in map)
			g.SetActive (true);

		// The hiding loop runs second, so an object listed in both groups ends up hidden.
		foreach(GameObject g in menu)
			g.SetActive (false);
	}

	public void ToggleMenu()
	{
		foreach(GameObject g in menu)
			g.SetActive (true);

		foreach(GameObject g in map)
			g.SetActive (false);
	}
}
