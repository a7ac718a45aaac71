/// <summary>
/// Serializable count of stars collected for one star index and map index.
/// </summary>
[System.Serializable]
public struct StarsFromMap
{
    public int starIndex;
    public int mapIndex;
    public int starsCollected;
}
