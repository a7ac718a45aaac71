using UnityEngine;

/// <summary>
/// Shows a star's completion state. Ordinary stars swap between the two sprites, while galaxy
/// portals set the material's "_Active" to 1 whatever completed is.
/// </summary>
public class StarVisuals : MonoBehaviour {

    public Sprite completedSprite;
    public Sprite uncompleteSprite;

    public bool IsGalaxyPortal;

    private bool useInternalColor = true;

    public void SetCompleted(bool completed)
    {
        if (IsGalaxyPortal)
        {
            // Reading .material gives this renderer its own material copy, so other portals are
            // not changed.
            var material = GetComponent<SpriteRenderer>().material;
            material.SetFloat("_Active", 1);
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = completed ? completedSprite : uncompleteSprite;
        }

    }
}
