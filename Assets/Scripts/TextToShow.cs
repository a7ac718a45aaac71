/// <summary>
/// A sentence paired with the start and end times for showing it.
/// </summary>
public struct TextToShow
{
	public string sentence;
	public float startTime;
	public float endTime;
}
