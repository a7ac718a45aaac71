/// <summary>
/// Rules for showing text, from always, through star and galaxy conditions, to never.
/// </summary>
public enum TextConditionType
{
	ALWAYS,
	STAR_DEPENDANT,
	GALAXY_DEPENDANT,
	STAR_AND_GALAXY_DEPENDANT,
	STAR_IS_SOLVED,
	NEVER
}
