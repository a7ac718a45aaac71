/// <summary>
/// Kinds of panel, shop or tutorial, with shop as the default.
/// </summary>
public enum PanelTypes
{
	SHOP_PANEL,
	TUTORIAL_PANEL
}
