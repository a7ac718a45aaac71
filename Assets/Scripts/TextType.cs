/// <summary>
/// Text length variant, full text or synopsis; FULL is the default.
/// </summary>
public enum TextType
{
	FULL,
	SYNOPSIS
}
