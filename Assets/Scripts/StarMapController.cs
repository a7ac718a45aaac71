/*
 * Holds the star map container. SetVisibleStatusForMap shows or hides one map by its index in the
 * container script's starmaps, while the state handler does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using StarmapsConstants;

public class StarMapController : ButtonManager {
	
	private GameObject starMapContainer;

	public StarMapController(GameObject starMapContainer)
	{
		this.starMapContainer = starMapContainer;
		InitialState();
	}
	
	private void SetVisibleStatusForMap(int index, bool status)
	{
		StarMapContainerScript s = starMapContainer.GetComponent<StarMapContainerScript>();
		GameObject go = s.starmaps[index];
		go.SetActive(status);
	}

	private void InitialState()
	{
	}
	
	protected override void HandleEnteredGameState(GameState oldState, GameState newState)
	{
	}
}
