/*
 * Makes a star on the map answer clicks. While the star is clickable, a click on a regular star
 * signals its index and a display name. A click on a galaxy portal instead asks to change to the
 * galaxy of the star that its host star leads to. Stars start clickable, and SetClickable switches
 * this on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StarScript : MonoBehaviour
{
    public int index;

    public string starName;
    [Header("Entry star = first star in the game (Titan)")]
    public bool isEntryStar;
    [Header("Tutorial star")]
    public bool isTutorialStar;
    [Header("Only for galaxy portals")]
    public bool isGalaxyPortal;
    public GameObject hostStar;
    [Header("For stars connected to galaxy portals")]
    public bool isGalaxyPortalHost;
    public GameObject leadsToStar;

    private bool clickable;

    /// <summary>
    /// Clicks on stars with index 1000 or 1001 report these names instead of starName.
    /// </summary>
    Dictionary<int, string> TutorialPlanetNames = new Dictionary<int, string>()
    {
        {1000, "First Training Field"},
        {1001, "Second Training Field"},
    };

    public StarScript()
    {
        this.clickable = true;
    }

    public void SetClickable(bool value)
    {
        this.clickable = value;
    }

    void OnMouseUpAsButton()
    {
        if (!clickable) return;
        if (!isGalaxyPortal)
        {
            Debug.Log("Signal star clicked: " + this.index);
            if (TutorialPlanetNames.ContainsKey(index))
                GameEvents.SignalStarClicked(this.index, TutorialPlanetNames[index]);
            else
                GameEvents.SignalStarClicked(this.index, this.starName);
        }
        else
        {
            Debug.Log("Galaxy portal clicked: " + index);
            // The portal's hostStar must carry a StarScript with leadsToStar set, since that
            // star's galaxy is the one requested.
            GameEvents.SignalGalaxyChangeRequested(StarUtils.Galaxy(hostStar.GetComponent<StarScript>().leadsToStar));
        }
    }
}
