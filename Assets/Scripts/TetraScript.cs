/*
 * Passes a click on this object to the game events, together with its tetra.
 */
using UnityEngine;

public class TetraScript : MonoBehaviour
{
    public Tetra tetra;

    private void OnMouseUpAsButton()
    {
        GameEvents.SignalTetraClicked(this.tetra);
    }
}
