/*
 * Holds old and new states, each both as a single value and as a list.
 */
using System.Collections.Generic;

public struct GameStatePair
{
	public GameState oldState;
	public List<GameState> oldStateList;
	public GameState newState;
	public List<GameState> newStateList;
}
