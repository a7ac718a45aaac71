/*
 * Passes an on/off state to the animator's isActive bool.
 */
using UnityEngine;

public class ChargeScript : MonoBehaviour {

    public Animator animator;

    public void SetActive(bool isActive)
    {
        animator.SetBool("isActive", isActive);
    }

}
