/*
 * An empty component: its Start and Update do nothing.
 */
using UnityEngine;

public class ChargePositionsScript : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
