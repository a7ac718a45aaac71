/*
 * Shows and hides the menu canvas groups by game state. The constructor stores the menus root in a
 * static field and caches groups tagged CG by name, leaving each one inactive. Once
 * AfterInitialization subscribes, each state change walks GameConstants.CANVAS_GROUP_SETTINGS and
 * sets every listed group active or inactive. FindCanvasGroup needs the constructor to have run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CanvasGroupController
{
    private Dictionary<string,GameObject> canvasGroupCache = null;

    public static GameObject RootMenusGameObject;

    //Constructor create root and all canvasGroup objects
    public CanvasGroupController()
    {
        RootMenusGameObject = GameObject.Find(GameConstants.ROOT_MENUS_GAMEOBJECT_NAME);
        canvasGroupCache = new Dictionary<string, GameObject>();

        RootMenusGameObject.SetActive(false);

        BuildCanvasGroupCache();

        RootMenusGameObject.SetActive(true);
    }

    //Useful for other classes that just need to tack into CanvasGroups
    public static GameObject FindCanvasGroup(string name)
    {
        return RootMenusGameObject.FindDescendantObject(name);
    }

    //Only call this method from main thread of gamestart
    public void AfterInitialization()
    {
        GameEvents.EnteredGameState += HandleEnteredGameState;
    }

    //Private methods
    private void ActivateCanvasGroup(string name, bool activate)
    {
        //Search in cache first, if not found - add to cache
        var cg = ObtainCanvasGroup(name);

        cg.SetActive(activate);
    }

    public void BuildCanvasGroupCache()
    {
        GameObject[] allCanvases = GameObject.FindGameObjectsWithTag("CG");

        foreach (GameObject cg in allCanvases)
        {
            var theCanvas = ObtainCanvasGroup(cg.name);
            theCanvas.SetActive(false);
        }
    }

    public GameObject ObtainCanvasGroup(string name)
    {
        if (!canvasGroupCache.ContainsKey(name))
        {
            // GameObject.Find returns only active objects, so a group must be active on its first
            // lookup. After that, the cached reference keeps working while the group is inactive.
            // A name that is not found is cached as null, and SetActive on it then throws.
            canvasGroupCache[name] = GameObject.Find(name);
        }

        return canvasGroupCache[name];
    }

    public void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        foreach (KeyValuePair<string, List<GameStatePair>> canvasGroupSetting in GameConstants.CANVAS_GROUP_SETTINGS)
        {
            bool shouldSetActive = false;

            foreach (var statePair in canvasGroupSetting.Value)
            {
                // A group is active if any one of its pairs matches both states. The old side
                // matches on oldState (ALL_STATES accepts anything, NONE_OF_THE_STATES nothing) or
                // on membership in oldStateList. The new side has no wildcard. Example: oldState
                // ALL_STATES with newState GALAXY_MAP activates the group on any entry into
                // GALAXY_MAP.
                var oldStateFits = statePair.oldState != GameState.NONE_OF_THE_STATES &&
                                    (statePair.oldState == GameState.ALL_STATES || statePair.oldState == oldState);

                var oldStateFitsListConstraint = statePair.oldStateList != null && statePair.oldStateList.Contains(oldState);

                var newStateFits = (statePair.newState != GameState.NONE_OF_THE_STATES &&
                                    statePair.newState == newState);

                var newStateFitsListConstraint = statePair.newStateList != null && statePair.newStateList.Contains(newState);

                if((oldStateFits || oldStateFitsListConstraint) && (newStateFits || newStateFitsListConstraint))
                {
                    shouldSetActive = true;
                }
            }

            ActivateCanvasGroup(canvasGroupSetting.Key, shouldSetActive);
        }
    }
}
