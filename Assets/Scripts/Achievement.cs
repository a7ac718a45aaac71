/*
 * Holds an achievement's name, the names of its required properties and its unlocked flag; Achieve
 * creates it and sets the flag in checkAchievements.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achievement{

	private string mName;
	private List<string> mProps;
	private bool mUnlocked;

	public Achievement(string theId, List<string> theRelatedProps){
		mName = theId;
		// The caller's list is stored, not copied, so later changes to that list change what
		// checkAchievements requires.
		mProps = theRelatedProps;
		mUnlocked = false;
	}

	public void InstantiateAchievement(){
		// With an empty list, the next checkAchievements unlocks this achievement, since 0 active
		// equals 0 required.
		mProps = new List<string>();
	}

	public string toString(){
		return "[Achivement " + mName + "]";
	}

	public void setUnlocked(bool _value){ mUnlocked = _value; }
	public bool getUnlocked(){ return mUnlocked; }
	public List<string> getProps(){ return mProps; }
	public string getName(){ return mName; }
}
