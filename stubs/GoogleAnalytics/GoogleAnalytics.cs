// Stand-in for the "Google Analytics SDK" plugin (GoogleAnalytics, GoogleAnalyticsClient): sends nothing;
// each hit is recorded in GoogleAnalytics.Hits and logged with Debug.Log.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoogleAnalyticsHit
{
    public string hitType;          // "event" or "item"
    public string category;
    public string action;
    public string label;
    public int value;
    public string transactionId;
    public string name;
    public string sku;
    public float price;
    public int quantity;
    public string currencyCode;
}

public class GoogleAnalytics : MonoBehaviour
{
    // Every hit sent since start (or since a test cleared it).
    public static readonly List<GoogleAnalyticsHit> Hits = new List<GoogleAnalyticsHit>();

    // Usable at once: the game sends hits from static code that may run before StartTracking.
    public static GoogleAnalyticsClient Client { get; } = new GoogleAnalyticsClient();

    public static bool IsTracking { get; private set; }

    public static void StartTracking()
    {
        IsTracking = true;
        Debug.Log("[GoogleAnalytics] tracking started");
    }
}

public class GoogleAnalyticsClient
{
    public void SendEventHit(string category, string action, string label = "", int value = -1)
    {
        GoogleAnalytics.Hits.Add(new GoogleAnalyticsHit { hitType = "event", category = category, action = action, label = label, value = value });
        Debug.Log("[GoogleAnalytics] event " + category + "/" + action + "/" + label + (value >= 0 ? "/" + value : ""));
    }

    public void SendItemHit(string transactionId, string name, string SKU, float price, int quantity = 1, string category = "", string currencyCode = "")
    {
        GoogleAnalytics.Hits.Add(new GoogleAnalyticsHit
        {
            hitType = "item", transactionId = transactionId, name = name, sku = SKU, price = price,
            quantity = quantity, category = category, currencyCode = currencyCode
        });
        Debug.Log("[GoogleAnalytics] item " + transactionId + " " + name + " sku " + SKU + " " + quantity + " x "
            + price.ToString(CultureInfo.InvariantCulture) + " " + currencyCode + " (" + category + ")");
    }
}
