/// <summary>
/// Pages of the shop view.
/// </summary>
public enum ShopViews
{
    SKIP_VIEW,
    GALAXY_VIEW,
    COLOR_VIEW
}
