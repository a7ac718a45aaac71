/*
 * Constructs achievement state on creation and names its canvas group for the ButtonManager base;
 * it binds no button delegates, and its Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

class AchievementManager : ButtonManager
{
    Achieve achieve;

    Property property;
    Achievement achievement;


    public AchievementManager()
    {
        // Built with null names, modes and tags before their Instantiate calls run.
        property = new Property(null, 0, null, 0, null);
        achievement = new Achievement(null, null);
        property.InstantiateProperty();
        achievement.InstantiateAchievement();
        // Constructing Achieve also makes it the static Achieve.Instance.
        achieve = new Achieve();
    }

    protected override string CanvasGroupName { get { return "CG_Achievement"; } }

    protected override void BindButtonDelegates()
    {
    }

    public void Update()
    {

    }
}
