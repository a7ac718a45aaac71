/// <summary>
/// Topic tags for text, with COMMENT as zero and the default.
/// </summary>
public enum TextTopic
{
	COMMENT,
	ANY
}
