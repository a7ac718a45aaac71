/*
 * Gives a name to a dictionary from string keys to lists of GameStatePair.
 */
using System.Collections.Generic;

public class NamedGameStatePairs : Dictionary<string, List<GameStatePair>>
{
}
