using UnityEngine;

/// <summary>
/// A sound effect: its clip in Resources/Music, the clip once loaded, and its volume.
/// </summary>
public class AudioClipConf
{
	public string clipResourceName;
	public AudioClip clip;
	public float volume = 1.0f;
}
