/*
 * Lists the four arrow keys that SquareToolArea checks for presses.
 */
using System.Collections.Generic;
using UnityEngine;

public static class KeyCodeTools
{
	public static List<KeyCode> ArrowCodes = new List<KeyCode> {
		KeyCode.LeftArrow,
		KeyCode.RightArrow,
		KeyCode.UpArrow,
		KeyCode.DownArrow
	};
}
