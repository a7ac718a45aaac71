using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A named integer value with a threshold rule. isActive compares the value to the threshold using
/// one of Achieve's mode strings, and the constructor starts the value at its initial value through
/// reset. Achieve reads the mode to clamp changes.
/// </summary>
public class Property{

	private string mName;
	private int mValue;
	private string mActivation;
	private int mActivationValue;
	private int mInitialValue;
	private List<string> mTags;

	public Property(string theName, int theInitialValue, string theActivation, int theActivationValue, List<string> theTags){
		mName = theName;
		mActivation = theActivation;
		mActivationValue = theActivationValue;
		mInitialValue = theInitialValue;
		mTags = theTags;
		reset();
	}

	public void InstantiateProperty(){
		// After this, Achieve's hasTag never matches the property, so checks with non-null tags
		// skip it.
		mTags = new List<string>();
	}

	/// <summary>
	/// With mode "&gt;" and threshold 10, a value of 10 is inactive and 11 is active; an unknown
	/// mode returns false.
	/// </summary>
	public bool isActive(){
		bool aReturnValue = false;

		if (mActivation == Achieve.ACTIVE_IF_GREATER_THAN){
			aReturnValue = mValue > mActivationValue;
		} else if (mActivation == Achieve.ACTIVE_IF_LESS_THAN){
			aReturnValue = mValue < mActivationValue;
		} else if (mActivation == Achieve.ACTIVE_IF_EQUALS_TO){
			aReturnValue = mValue.Equals(mActivationValue);
		}

		return aReturnValue;
	}

	public void reset(){
		// Restores only the value; the mode, threshold and tags are unchanged.
		mValue = mInitialValue;
	}

	public void setValue(int _value){ mValue = _value; }
	public int getValue(){ return mValue; }

	public string getActivation(){ return mActivation; }
	public List<string> getTags(){ return mTags; }
	public string getName(){ return mName; }
}
