/// <summary>
/// Visual theme choices for connectors, with DEFAULT as value zero.
/// </summary>
public enum ConnectorThemes 
{ 
	DEFAULT, 
	FOR_ALL_EYES, 
	ICE_OF_TITAN,
	EXOJUNGLE,
	SPACE_CANDY,
	SUMMER_IN_VENUS,
    VR_THEME
};
