/*
 * PlayPS starts the particle system assigned to ps.
 */
using UnityEngine;

public class BlockTester : MonoBehaviour {

    public ParticleSystem ps;

    public void PlayPS()
    {
        ps.Play();
    }

}
