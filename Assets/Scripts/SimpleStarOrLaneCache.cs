/*
 * Supplies a cache, keyed by star map index, of the GameObjects under one named child of each star
 * map, such as that map's stars or lanes. FillCacheForKey builds the list for one key by finding
 * the "StarMap_<key>" object and collecting the children of the descendant named kindId.
 */
using System.Collections.Generic;
using UnityEngine;

class SimpleStarOrLaneCache : SimpleCache<int, List<GameObject>>
{
	public string kindId = string.Empty;
	/// <summary>
	/// This initializer runs at construction, so WorldScript.instance must already be set.
	/// </summary>
	private GameObject starMapContainer = WorldScript.instance.starMapContainer;

	public SimpleStarOrLaneCache(string kindId)
	{
		this.kindId = kindId;
	}

	public override List<GameObject> FillCacheForKey(int key)
	{
		// Example: key 3 looks up a descendant named "StarMap_3".
		GameObject starMap = starMapContainer.FindDescendantObject("StarMap_" + key);
		GameObject kind = starMap.FindDescendantObject(kindId);
		List<GameObject> retVal = new List<GameObject>();
		// Iterating a Transform yields only its direct children, so deeper descendants are not
		// included.
		foreach (Transform child in kind.transform)
		{
			if (child.gameObject != kind)
			{
				retVal.Add(child.gameObject);
			}
		}
		return retVal;
	}
}
