/*
 * Stores an index number on a scene object.
 */
using UnityEngine;

public class MemorySlotScript : MonoBehaviour {

    public int index;
    
}
