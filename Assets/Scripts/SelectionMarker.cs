/*
 * Shows or hides a coloured editor indicator at one grid cell; whether the indicator object exists
 * is the marker's selected status, so no separate flag is kept.
 */
using UnityEngine;

public class SelectionMarker
{
	private GameObject markerObject;
	public XY xy;
	private float worldZ;
	private Color color;
	private float size;

	public SelectionMarker(int i, int j, float worldZ, Color color, float size)
	{
		this.xy = new XY(i, j);
		this.worldZ = worldZ;
		this.color = color;
		this.size = size;
	}

	public bool Status
	{
		get
		{
			return markerObject != null;
		}
	}

	public void SetStatus(bool status)
	{
		if (status && this.markerObject == null)
		{
			this.markerObject = MeshTools.CreateEditorIndicator(xy, size, worldZ);
			Renderer objectRenderer = markerObject.GetComponent<MeshRenderer>();
			objectRenderer.material.color = this.color;
		}
		else if (!status && this.markerObject != null)
		{
			// The material instance is destroyed along with the object, since reading .material
			// creates a per-object copy.
			UnityEngine.Object.Destroy(this.markerObject.GetComponent<MeshRenderer>().material);
			UnityEngine.Object.Destroy(this.markerObject);
			this.markerObject = null;
		}
	}

	public void ToggleStatus()
	{
		this.SetStatus(!this.Status);
	}
}
