/*
 * Holds star and lane container references; Start and Update do nothing.
 */
using UnityEngine;

public class StarMapScript : MonoBehaviour
{
    public GameObject starContainer;
    public GameObject laneContainer;

    void Start()
    {
    }

    void Update()
    {
    }
}
