/*
 * Writes fill into the sprite's "_Filled" property every frame, in edit mode too, using the same
 * shader property as ConnectorVisuals.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialSetConnectorFill : MonoBehaviour {

    public SpriteRenderer sr;
    MaterialPropertyBlock block;

    public float fill;

	void Update () {

        if (sr == null)
            return;

        if (block == null)
        {
            block = new MaterialPropertyBlock();
        }

        // Re-reads the current block each frame before setting the value, so other overrides
        // already on the renderer are kept.
        sr.GetPropertyBlock(block);

        block.SetFloat("_Filled", fill);

        sr.SetPropertyBlock(block);

    }
}
