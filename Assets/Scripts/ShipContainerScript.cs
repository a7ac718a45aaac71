/*
 * Fires the animator triggers start_teleport and end_teleport.
 */
using UnityEngine;

public class ShipContainerScript : MonoBehaviour {

    public Animator animator;

    public void StartTeleport()
    {
        animator.SetTrigger("start_teleport");
    }

    public void EndTeleport()
    {
        animator.SetTrigger("end_teleport");
    }

}
