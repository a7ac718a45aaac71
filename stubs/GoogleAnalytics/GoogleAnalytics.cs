// Stand-in for the "Google Analytics SDK" plugin (GoogleAnalytics, GoogleAnalyticsClient): sends nothing;
// each hit is logged with Debug.Log.
using System.Globalization;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    // Usable at once: the game sends hits from static code that may run before StartTracking.
    public static GoogleAnalyticsClient Client { get; } = new GoogleAnalyticsClient();

    public static void StartTracking()
    {
        Debug.Log("[GoogleAnalytics] tracking started");
    }
}

public class GoogleAnalyticsClient
{
    public void SendEventHit(string category, string action, string label = "")
    {
        Debug.Log("[GoogleAnalytics] event " + category + "/" + action + "/" + label);
    }

    public void SendItemHit(string transactionId, string name, string SKU, float price, int quantity, string category, string currencyCode)
    {
        Debug.Log("[GoogleAnalytics] item " + transactionId + " " + name + " sku " + SKU + " " + quantity + " x "
            + price.ToString(CultureInfo.InvariantCulture) + " " + currencyCode + " (" + category + ")");
    }
}
