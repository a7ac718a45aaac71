// Stand-in for Unity's UnityEngine.ColorUtility: TryParseHtmlString for hex colours "#RRGGBB" and "#RRGGBBAA".
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        // Any other text gives false and opaque black.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            uint rgba;
            if (htmlString == null || (htmlString.Length != 7 && htmlString.Length != 9) || htmlString[0] != '#'
                || !uint.TryParse(htmlString.Substring(1), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out rgba))
            {
                return false;
            }
            if (htmlString.Length == 7)
            {
                rgba = (rgba << 8) | 0xFF;
            }
            color = new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
            return true;
        }
    }
}
