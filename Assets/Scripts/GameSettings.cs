/// <summary>
/// Bundles music and effects volumes, a vibration flag and a connector theme index.
/// </summary>
public struct GameSettings
{
	public float musicVolume;
	public float effectsvolume;
	public bool VibrationOn;
	public int connectorTheme;
};
