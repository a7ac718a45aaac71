/*
 * Colors a connector sprite by its type from the current theme's color list and animates the
 * "_Filled" shader value toward 0 or 1, playing particles when a fill completes. Awake loads the
 * theme colors and also recolors the background image. SetConnectorType picks the color, and
 * SetConnectionStatus sets the target that Update moves toward. Update writes the value through a
 * MaterialPropertyBlock.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConnectorVisuals : MonoBehaviour
{
	public SpriteRenderer connectionRenderer;
    public SpriteRenderer indicatorRenderer;
    public List<Color> connectorColors;

    public ParticleSystem connectionParticleSystem;

    /// <summary>
    /// Index into connectorColors; it stays 0 until SetConnectorType is called.
    /// </summary>
    private int currentType;
    private float filledTarget;
    private float filled;


    private MaterialPropertyBlock propertyBlock;

    private void Awake()
    {
        SetNewConnectorColor();
    }

    public void SetConnectorType(int newType)
    {
        // Rejected values leave currentType and the colors unchanged.
        if (newType < 0 || newType > 3) return;
        if (newType >= connectorColors.Count) return;

        currentType = newType;
        RefreshVisualColor();
    }

	public void SetConnectionStatus(bool status)
    {
        filledTarget = status ? 1 : 0;
    }

    public void SetFilledValueImmediately(float value)
    {
        filled = value;
        filledTarget = value;
        // The block is created in the first Update; until then the value is only stored, and
        // Update writes it later.
        if (propertyBlock != null)
            propertyBlock.SetFloat("_Filled", value);
    }

    public void SetNewConnectorColor()
    {
        ConnectorThemes newConnectorTheme = WorldScript.instance.playerData.currentConnectorTheme;
        connectorColors = GameConstants.connectorColors[newConnectorTheme];

        // Needs an object named BackgroundCanvas with a descendant named Image.
        var backgroundImage = GameObject.Find("BackgroundCanvas").FindDescendantObject("Image").GetComponent<UnityEngine.UI.Image>();

        backgroundImage.color = GameConstants.connectorThemeBackground[newConnectorTheme];

    }

	public void RefreshVisualColor()
    {
		connectionRenderer.color = connectorColors[currentType];

        if (indicatorRenderer != null)
        {
            indicatorRenderer.color = connectorColors[currentType];
        }
    }

	private void Update () {

		if (filled != filledTarget)
        {
            // At 8 per second, a full 0-to-1 fill takes 0.125 s.
            filled = Mathf.MoveTowards(filled, filledTarget, Time.deltaTime * 8);

            // Particles play only when an animated fill reaches exactly 1, not after
            // SetFilledValueImmediately(1), because Update skips this branch once filled already
            // equals the target.
            if (filled == filledTarget && filledTarget == 1)
            {
                connectionParticleSystem.Play();
            }
        }

        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();

            // Reads the renderer's existing block once, so other properties already in it are
            // kept.
            connectionRenderer.GetPropertyBlock(propertyBlock);
        }

        propertyBlock.SetFloat("_Filled", filled);

        connectionRenderer.SetPropertyBlock(propertyBlock);

	}
}
