/*
 * Sets up the row of stage marker buttons for one star. Markers beyond the star's map count are
 * hidden, tutorial stars get tutorial sprites, and other stars show completed, playable or locked
 * markers with collected stars read from PlayerData. Each visible button starts its map in replay
 * mode when clicked. The first unsolved marker's Animator is kept so Update can keep its
 * markerIsSelected flag set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StageMarkers : MonoBehaviour {

    public List<GameObject> stageMarkers;
    private PlayerData pd;

    public Sprite completedStar;
    public Sprite completedStageMarker;
    public Sprite tutorialStageMarker;
    public Sprite uncompleteStageMarker;
    Animator unsolvedMarker;

    private List<int> TutorialPlanets = new List<int> { 1000, 1001 };

	// Update is called once per frame
	void Update () {
        if (unsolvedMarker != null && !unsolvedMarker.GetBool("markerIsSelected")) {
            unsolvedMarker.SetBool("markerIsSelected", true);
        }
	}		

    public void CreateMapSelectionMarkers(int star, int maps) {
        int mapIndex = 0;
        pd = WorldScript.instance.playerData;

        foreach (GameObject go in stageMarkers) {
            int i = mapIndex; /* specific iteration's value needed for delegate */
            
            Image img = go.GetComponent<Image>();
            Button button = go.GetComponent<Button>();

            if (i < maps) {
                // A marker hidden for a star with fewer maps is shown again.
                go.SetActive(true);
                // Tutorial stars skip the locking, star display and selection animator, so their
                // buttons keep whatever interactable state they already had.
                if (TutorialPlanets.Contains(star)) {
                    go.FindDescendantObject("starFromLevel").SetActive(false);					
                    img.sprite = tutorialStageMarker;
                }
                else {
                    // If the first unsolved map is 2, maps 0 and 1 show as completed, map 2 as
                    // uncompleted but clickable, and map 3 onward as locked.
                    img.sprite = i < pd.FirstUnsolvedMapAtStar(star) ? completedStageMarker : uncompleteStageMarker;
                    // Completed maps can be replayed and the first unsolved map played; the maps
                    // after it cannot be clicked.
                    button.interactable = i <= pd.FirstUnsolvedMapAtStar(star);

                    // Collected stars recolour children named star0 upward; for example, two stars
                    // recolour star0 and star1.
                    for (int j = 0; j < pd.GetStarsCollectedFromMap(star, i); j++) {
                        go.FindDescendantObject("star" + j).GetComponent<Image>().sprite = completedStar;
                    }

                    if (i == pd.FirstUnsolvedMapAtStar(star)) {
                        unsolvedMarker = go.GetComponent<Animator>();
                    }
                }
            }
            else go.SetActive(false);
            
            // Clearing old listeners first keeps repeated calls from stacking several handlers on
            // one button.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {
                //To set properties
                WorldScript.instance.playerData.gameWasWon = false;
                GameEvents.SignalMapRequested(i);
                WorldScript.instance.playerData.SetReplayMaps(true);
                GameStateManager.EnterNewState( GameState.GAME_REGULAR );
            });
            mapIndex += 1;
        }
    }
}
