/// <summary>
/// Character selector: any character, either of two named ones, or both together.
/// </summary>
public enum Character 
{ 
	ANY,
	AYUMI, 
	FERNAO, 
	AYUMI_FERNAO 
};
