/// <summary>
/// Groups background processes. NO_GROUP_ID marks a process without a group.
/// </summary>
public enum BackgroundProcessGroupID
{
	NO_GROUP_ID,
    EFFECTS_BATCH,
    REARRANGE_CHARGES
};
