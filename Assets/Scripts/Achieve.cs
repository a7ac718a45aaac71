/*
 * Keeps a registry of named integer properties and of achievements that list property names.
 * Callers define properties first, then achievements, then change values with addValue or setValue
 * and call checkAchievements to unlock any achievement whose properties are all active. Every
 * value change passes through doSetValue, which clamps the new value according to the property's
 * activation mode unless told to ignore it. Unknown property names are only logged with Debug.Log
 * and do not stop the call. The constructor stores itself in the static Instance, so Instance
 * refers to the Achieve built most recently.
 */
using UnityEngine;
using System.Collections.Generic;

public class Achieve{

	/// <summary>
	/// Set by the constructor, and replaced by each new Achieve.
	/// </summary>
	public static Achieve Instance;

	public Dictionary<string, Property> mProps;
	public Dictionary<string, Achievement> mAchievements;

	public Achieve(){
		Instance = this;
		mProps = new Dictionary<string, Property>();
		mAchievements = new Dictionary<string, Achievement>();
	}

	/// <summary>
	/// Property.isActive and doSetValue compare against these mode strings; a property with any
	/// other mode is never active and is never clamped.
	/// </summary>
	public static string ACTIVE_IF_GREATER_THAN = ">";
	public static string ACTIVE_IF_LESS_THAN = "<";
	public static string ACTIVE_IF_EQUALS_TO = "==";

	public void defineProperty(string theName, int theInitialValue, string theActivationMode, int theActivationValue, List<string> theTags){
		// Dictionary.Add throws ArgumentException if a property with this name is already defined.
		mProps.Add(theName, new Property(theName, theInitialValue, theActivationMode, theActivationValue, theTags));
	}

	public void defineAchievement(string theName, List<string> theRelatedProps){
		// The check only logs, so an achievement naming an undefined property is still added;
		// checkAchievements never counts that name, so the achievement cannot unlock.
		checkPropertyExists(theRelatedProps);

		mAchievements.Add(theName, new Achievement(theName, theRelatedProps));
	}

	public int getValue(string theProp){
		checkPropertyExists(theProp);
		// After logging an unknown name, the indexer throws KeyNotFoundException.
		return mProps[theProp].getValue();
	}

	public void addValue(string theProp, int theValue){
		// The added value still goes through the activation clamp: for a "<" property at 5,
		// addValue(3) computes 8, and doSetValue keeps 5.
		setValue(theProp, getValue(theProp) + theValue, false);
	}

	public void addValue(List<string> theProp, int theValue){
		for(int i = 0; i < theProp.Count; i++){
			setValue(theProp[i], getValue(theProp[i]) + theValue, false);
		}
	}

	public void setValue(string theProp, int theValue, bool theIgnoreActivationConstraint){
		doSetValue(theProp, theValue, theIgnoreActivationConstraint);
	}

	/// <summary>
	/// Sets each property to theValue, as setValue does for one.
	/// </summary>
	public void setValue(List<string> theProp, int theValue, bool theIgnoreActivationConstraint){
		for(int i = 0; i < theProp.Count; i++){
			doSetValue(theProp[i], theValue, theIgnoreActivationConstraint);
		}
	}

	/// <summary>
	/// Clamps so that a "&gt;" value can only rise (10, then a request for 7, stays 10) and a
	/// "&lt;" value can only fall. For "==" both branches yield the current value, so such a
	/// property changes only when the constraint is ignored.
	/// </summary>
	private void doSetValue(string theProp, int theValue, bool theIgnoreActivationConstraint = false){
		checkPropertyExists(theProp);

		if (!theIgnoreActivationConstraint){
			if (mProps[theProp].getActivation() == ACTIVE_IF_GREATER_THAN){
				theValue = theValue > mProps[theProp].getValue() ? theValue : mProps[theProp].getValue();
			} else if (mProps[theProp].getActivation() == ACTIVE_IF_LESS_THAN){
				theValue = theValue < mProps[theProp].getValue() ? theValue : mProps[theProp].getValue();
			} else if (mProps[theProp].getActivation() == ACTIVE_IF_EQUALS_TO){
				theValue = theValue.Equals(mProps[theProp].getValue()) ? theValue : mProps[theProp].getValue();
			}
		}

		mProps[theProp].setValue(theValue);
	}

	/// <summary>
	/// Returns true if the property has at least one of theTags; returns false when the property's
	/// tags are null or theTags is empty.
	/// </summary>
	private bool hasTag (Property theProp, List<string> theTags){
		bool aReturnValue = false;

		for(int i = 0; i < theTags.Count; i++){
			if (theProp.getTags() != null && theProp.getTags().Contains(theTags[i])){
				aReturnValue = true;
				break;
			}
		}

		return aReturnValue;
	}

    private void checkPropertyExists(string theProp)
    {
        string aPropertyNotFound = string.Empty;
        if (!mProps.ContainsKey(theProp) || mProps[theProp] == null)
        {
            aPropertyNotFound = theProp;
        }

        if (aPropertyNotFound.Length != 0)
        {
            Debug.Log("Unknown achievement property \"" + aPropertyNotFound + "\". Check if it was correctly defined by defineProperty().");
        }
    }

    /// <summary>
    /// If several names are missing, only the last one found is logged.
    /// </summary>
    private void checkPropertyExists(List<string> theProp)
    {
        string aPropertyNotFound = string.Empty;
        for (int i = 0; i < theProp.Count; i++)
        {
            if (!mProps.ContainsKey(theProp[i]) || mProps[theProp[i]] == null)
            {
                aPropertyNotFound = theProp[i];
            }
        }

        if (aPropertyNotFound.Length != 0)
        {
            Debug.Log("Unknown achievement property \"" + aPropertyNotFound + "\". Check if it was correctly defined by defineProperty().");
        }
    }

	/// <summary>
	/// Achievements that are already unlocked are skipped, and nothing here locks one again.
	/// </summary>
	public void checkAchievements (List<string> theTags){

		foreach(string aKey in mAchievements.Keys){
			Achievement aAchievement = mAchievements[aKey];

			if (!aAchievement.getUnlocked()){
				int aPropsActiveCounter = 0;

				for(int j = 0; j < aAchievement.getProps().Count; j++){
					Property aProp;
					mProps.TryGetValue(aAchievement.getProps()[j], out aProp);

					// An undefined prop is never counted. Null tags count every other prop; otherwise
					// an untagged prop is never counted, so its achievement cannot unlock in that call.
					if (aProp != null && (theTags == null || hasTag(aProp, theTags))){
						if (aProp.isActive()){
							aPropsActiveCounter++;
						}
					}
				}

				// With two props and one active, the count is 1, not 2, so the achievement stays
				// locked. An achievement with an empty prop list matches 0 == 0 and unlocks on the
				// first check.
				if (aPropsActiveCounter == aAchievement.getProps().Count){
					aAchievement.setUnlocked(true);
				}
			}
		}
	}
}
