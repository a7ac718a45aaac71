/// <summary>
/// A music track of the Resources folder and the volume it plays at.
/// </summary>
public class BackgroundMusicInfo
{
	public string resourceName;
	public float volume = 1.0f;
}
