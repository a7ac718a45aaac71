/*
 * Plain serializable fields that a JSON deserializer fills with one level tile's position,
 * colours, charges and rotation.
 */
using System;

/// <summary>
/// Proxy object for deserializing levels from Json.
/// </summary>
[Serializable]
public class Tetra_JsonProxy
{

    public int x;
    public int y;
    public string effect;
    public int charge;
    public bool rotatable;
    public int rotation;
    /// <summary>
    /// Defaults to four entries when the JSON leaves colours out.
    /// </summary>
    public int[] colors = new int[4];
    public int passiveCharge;
    public int lorePoints;

    override public string ToString()
    {

       return "[" + x + "," + y + "], colors: " + colors.PrintArray() + ", effect: " + effect + ", charge: " + charge + ", rotatable: " + rotatable + ", passive charge: " + passiveCharge;

    }
}
