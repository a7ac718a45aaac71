/*
 * Turns game events into analytics reports. The constructor subscribes one handler per GameEvents
 * event. Most handlers build a string-keyed dictionary from the player data on
 * WorldScript.instance at the moment the event fires. They send a hit through
 * GoogleAnalytics.Client, then pass the same dictionary to SendUnityAnalyticsCustomEvent, which
 * reaches Unity Analytics only when GameConstants.SEND_ANALYTICS_EVENTS is set.
 * WorldScript.instance and its player data must exist before any subscribed event fires.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;

class AnalyticsManager
{
    /// <summary>
    /// Each instance adds its own subscriptions, so two constructed instances would report every
    /// event twice.
    /// </summary>
    public AnalyticsManager()
    {
        //Game events
        GameEvents.GameWasLaunched += HandleGameWasLaunched;

        GameEvents.MapStarted += HandleMapStarted;
        GameEvents.MapExitRequested += HandleMapExitRequested;
        GameEvents.MapRestartRequested += HandleMapRestartRequested;

        GameEvents.GameEnded += HandleGameEnded;

        //In-app purchases
        GameEvents.PurchaseCompleted += HandlePurchaseCompleted;

        //Navigation
        GameEvents.NavigationEvent += HandleNavigationEvent;

        //Connector handling
        GameEvents.ChangeConnectorColor += HandleConnectorColorChange;
    }

    //Creation methods
    private Dictionary<string, object> CreateMapPlayDictionary(bool isReplay, bool isSkipped)
    {
        // Describes the map the player is on now: the star index, the map index within that star
        // and the stars earned on that map. The two flags are copied through from the caller
        // unchanged.
        var starInd = WorldScript.instance.playerData.currentStarIndex;
        var starLvlInd = WorldScript.instance.playerData.currentMapInStar;
        var starCount = WorldScript.instance.playerData.GetStarsCollectedFromMap(starInd, starLvlInd);

        return new Dictionary<string, object>
        {
            {"star ", starInd },
            {"map_in_star", starLvlInd },
            {"map_name", "na" },
            {"stars_collected", starCount },
            {"is_replay", isReplay },
            {"is_skipped", isSkipped }
        };
    }

    private Dictionary<string, object> CreateCurrentStatusDictionary()
    {
        // Reports the current star and galaxy, the player's total collected stars and the local
        // clock time when the event fired.
        var starInd = WorldScript.instance.playerData.currentStarIndex;
        var currentGalaxy = WorldScript.instance.playerData.currentGalaxy;
        var stars = WorldScript.instance.playerData.GetTotalStarsCollected();

        return new Dictionary<string, object>
        {
            {"star ", starInd },
            {"galaxy ", currentGalaxy },
            {"stars_collected ", stars  },
            {"Time stamp ", DateTime.Now }
        };
    }

    private Dictionary<string, object> CreateColorthemeChangedDictionary()
    {
        // Same shape as the status dictionary, but it carries the current connector theme in place
        // of the star total.
        var lastIndexPlayed = WorldScript.instance.playerData.currentStarIndex;
        var currentGalaxy = WorldScript.instance.playerData.currentGalaxy;
        var connectorTheme = WorldScript.instance.playerData.currentConnectorTheme;

        return new Dictionary<string, object>
        {
            {"star ", lastIndexPlayed },
            {"galaxy ", currentGalaxy },
            {"connector theme ", connectorTheme },
            {"Time stamp ", DateTime.Now }
        };
    }

    private Dictionary<string, object> CreateStarPlayDictionary()
    {
        var starInd = WorldScript.instance.playerData.currentStarIndex;
        var mapCounts = WorldScript.instance.gameDatabase.MapCountInStar(starInd);

        var returnDict = new Dictionary<string, object>
        {
            { "star", starInd },
            { "maps_in_star", mapCounts }
        };

        // Adds one entry per map in the current star. Keys count from 0 while maps are queried
        // from 1, so with mapCounts 3 the keys star_in_lvl_0, _1 and _2 hold the stars of maps 1,
        // 2 and 3. A count of 0 leaves only the two header entries.
        for(var i = 0; i < mapCounts; ++i)
        {
            returnDict.Add("star_in_lvl_" + i, WorldScript.instance.playerData.GetStarsCollectedFromMap(starInd, i + 1));
        }

        return returnDict;
    }

    private void SendUnityAnalyticsCustomEvent(string name, Dictionary<string, object> dict)
    {
        // This flag gates only the Unity event and the log line. Callers have already sent their
        // GoogleAnalytics hit before calling here.
        if (GameConstants.SEND_ANALYTICS_EVENTS)
        {
            Analytics.CustomEvent(name, dict);

            Debug.Log("Analytics dict: " + dict.AsString());
        }
        else
        {
            Debug.Log("(Analytics sending turned off in settings)");
        }
    }

    private Dictionary<string, object> CreateProductBoughtDictionary(Product product)
    {
        // Id and type come from the store definition of the Unity IAP product; description,
        // display price string and ISO currency code come from its localized metadata.
        return new Dictionary<string, object>
        {
            {"product_id", product.definition.id},
            {"product_type", product.definition.type},
            {"product_desc", product.metadata.localizedDescription},
            {"product_price", product.metadata.localizedPriceString},
            {"product_currency", product.metadata.isoCurrencyCode}
        };
    }

    Dictionary<string, object> CreateSystemDataDictionary()
    {
        // Identifies the device and the build; HandleGameWasLaunched sends it.
        return new Dictionary<string, object>
        {
            { "deviceID", GameConstants.playerDeviceID },
            { "deviceType", SystemInfo.deviceModel },
            { "buildVersion", GameConstants.VERSION }
        };
    }


    //Event handlers
    private void HandleGameWasLaunched()
    {
        var gameStarted = CreateSystemDataDictionary();

        GoogleAnalytics.Client.SendEventHit("game_started_event", gameStarted.AsString(), string.Empty);

        SendUnityAnalyticsCustomEvent("game_started", gameStarted);
    }

    private void HandleNavigationEvent(string value)
    {
        var navDict = CreateCurrentStatusDictionary();

        // The navigation value names both events: with value "archive" the GoogleAnalytics hit is
        // "archive_event" and the Unity event is "archive".
        GoogleAnalytics.Client.SendEventHit(value + "_event", navDict.AsString(), string.Empty);

        SendUnityAnalyticsCustomEvent(value, navDict);
    }




    private void HandleConnectorColorChange()
    {
        var themeChangedDict = CreateColorthemeChangedDictionary();

        GoogleAnalytics.Client.SendEventHit("changing_color_theme_event", themeChangedDict.AsString(), string.Empty);

        SendUnityAnalyticsCustomEvent("changing_color_theme", themeChangedDict);
    }



    private void HandleMapStarted()
    {
        var mapDictStart = CreateMapPlayDictionary(false, false);

        GoogleAnalytics.Client.SendEventHit("map_event", "start", mapDictStart.AsString());

        // The GoogleAnalytics hit is serialized and sent before map_event is added, so its string
        // lacks that key while the Unity event carries it. The exit, restart and game-end handlers
        // follow the same order.
        mapDictStart["map_event"] = "start";

        SendUnityAnalyticsCustomEvent("map_play", mapDictStart);
    }

    private void HandleMapExitRequested()
    {
        var mapDictEnd = CreateMapPlayDictionary(false, false);

        GoogleAnalytics.Client.SendEventHit("map_event", "exit", mapDictEnd.AsString());

        mapDictEnd["map_event"] = "exit";

        SendUnityAnalyticsCustomEvent("map_play", mapDictEnd);
    }

    private void HandleMapRestartRequested()
    {
        // Restart is the only map event sent with is_replay true.
        var mapDictRestart = CreateMapPlayDictionary(true, false);

        GoogleAnalytics.Client.SendEventHit("map_event", "restart", mapDictRestart.AsString());

        mapDictRestart["map_event"] = "restart";

        SendUnityAnalyticsCustomEvent("map_play", mapDictRestart);
    }

    private void HandleGameEnded(GameOverStatus gameOverStatus, bool skipped)
    {
        var mapDict = CreateMapPlayDictionary(false, skipped);
        
        // Any status other than GAME_WIN is reported as "loss". Skipped maps are told apart only
        // by the is_skipped flag.
        GoogleAnalytics.Client.SendEventHit("map_event", gameOverStatus == GameOverStatus.GAME_WIN ? "win"
                                                                                                   : "loss", mapDict.AsString());

        mapDict["map_event"] = gameOverStatus == GameOverStatus.GAME_WIN ? "win"
                                                                         : "loss";

        SendUnityAnalyticsCustomEvent("map_play", mapDict);
    }



    private void HandlePurchaseCompleted(Product product)
    {
        // Purchases completed while the state is SHOP_VIEW produce no report from this handler.
        if(GameStateManager.currentState != GameState.SHOP_VIEW)
        {
            var purchaseCompleted = CreateProductBoughtDictionary(product);
            FastTravels currentFastTravels = new FastTravels();
            bool isFastTravel = false;
            // For products listed in ftStarPackIDs, the player's current fastTravels value as a
            // string replaces "1" as the third SendItemHit argument; other products send "1".
            if(WorldScript.instance.purchaseManager.ftStarPackIDs.Contains(product.definition.id))
            {
                currentFastTravels = WorldScript.instance.playerData.fastTravels;
                isFastTravel = true;
            }
            
            // as per documentation, setting quantity to constant 1
            GoogleAnalytics.Client.SendItemHit(product.transactionID, product.metadata.localizedTitle, 
                                               isFastTravel ? currentFastTravels.ToString() : "1", 
                                               (float)product.metadata.localizedPrice, 1, 
                                               product.definition.type.ToString(), product.metadata.isoCurrencyCode);

            // Only the Unity event gets the purchase_event marker; the item hit above is built
            // straight from the product.
            purchaseCompleted["purchase_event"] = "completed";

            SendUnityAnalyticsCustomEvent("purchase_event", purchaseCompleted);
        }
    }

}
