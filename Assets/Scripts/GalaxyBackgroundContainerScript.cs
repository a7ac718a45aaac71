/*
 * Switches galaxy backgrounds: one call shows or hides every mesh, the other keeps active only the
 * object at the given list index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyBackgroundContainerScript : MonoBehaviour
{
    public List<GameObject> backgroundMeshes;
    public List<GameObject> backgroundObjects;

    public void SetMeshesActive(bool value)
    {
        foreach (var mesh in backgroundMeshes)
            mesh.SetActive(value);
    }

    public void ActivateGalaxy(int galaxyIndex)
    {
        foreach (var obj in backgroundObjects)
            obj.SetActive(this.backgroundObjects.IndexOf(obj) == galaxyIndex);
    }
}
