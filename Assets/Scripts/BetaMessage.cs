/*
 * Plain data classes for beta-test messages: per-level feedback values and signup details, both
 * derived from the empty BetaMessage base class.
 */
using System;

[System.Serializable]
public class BetaMessage {
}

public class LevelFeedbackMessage : BetaMessage {
	public int MapID;
	public int NumberOfMoves;
	public float GameTimeInLevel;
	public bool LevelSkip;
	public int Enjoyable; 
	public int Challenge;
	public string Comment;
}

public class SignupMessage : BetaMessage {
	public string Email;
	public string Gender;
	public string GamerProfile;
	public string HowManyPuzzlesPlayed;
}
