/*
 * Holds one string constant used as an achievement identifier.
 */
using UnityEngine;

public static class GPGSConstants
{
	public const string achievement_first_achievement_test = "YOUR_ACHIEVEMENT_ID";
}
