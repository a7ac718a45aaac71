using UnityEngine;
using UnityEngine.UI;

class AchievementManager : ButtonManager
{
    Achieve achieve;

    Property property;
    Achievement achievement;


    public AchievementManager()
    {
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
