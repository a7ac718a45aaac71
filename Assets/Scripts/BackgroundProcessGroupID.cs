/// <summary>
/// Groups background processes. NO_GROUP_ID (also named NONE) marks a process without a group.
/// </summary>
public enum BackgroundProcessGroupID
{
	NO_GROUP_ID,
    NONE = NO_GROUP_ID,
    EFFECTS_BATCH,
    REARRANGE_CHARGES,
    BUTTON_HIDING,
    BUTTON_HIDING_INSTANT
};
