/*
 * Text lines for one character and topic, with the conditions for showing them.
 */
using System.Collections.Generic;

public struct AdvisorText
{
	public Character character;
	public TextTopic topic;
	public List<string> text;
	public List<TextShowConditions> conditionList;
}
