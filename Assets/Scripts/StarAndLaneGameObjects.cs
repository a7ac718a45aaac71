/*
 * Pairs a list of star GameObjects with a list of lane GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarAndLaneGameObjects
{
	public List<GameObject> stars;
	public List<GameObject> lanes;
}
