/*
 * Tests the game's online features end to end. RunOnline starts the beta server on port 0, passes
 * the Port it reports as the game's only internet, and types the script. The tests then read the
 * printed screens and the PlayerPrefs file left in the data folder. Tests that buy something start
 * the child as a probe of PayingStoreProbe, which makes purchases paid and then plays the same
 * script. A plain Run sets no origin, so the game is offline.
 */
using System.Text.Json;
using Xunit;
using static GameProcess;

/// <summary>The online jobs (shop and purchases, settings, skipping with fast travels), each through a boot of the game.</summary>
public class OnlineTests
{
    // Online after the first check (5 s), then a new adventure, with the galaxy map's intro closed by a tap.
    const string ToGalaxyMap = "wait 6\nclick NewAdventureButton\nwait 3\ntap\nwait 1\n";

    // From the galaxy map to star 1's first map (a swipe right wins it).
    const string ToLevel = "click star_1\nwait 5\nclick PlayButton\nwait 3\n";

    /// <summary>A data folder whose save holds one fast travel of each kind.</summary>
    static string DataWithFastTravels()
    {
        // IncludeFields makes System.Text.Json write public fields, which it skips by default. The
        // save is later read back expecting "ftOneStar":1,"ftTwoStar":1.
        string tickets = JsonSerializer.Serialize(new FastTravels { ftOneStar = 1, ftTwoStar = 1 }, new JsonSerializerOptions { IncludeFields = true });
        return DataWithSave(new[] { "FastTravels", "s", tickets });
    }

    [Fact]
    public void ShopListsProductsFromTheMapSettingsAndALevelAndTheStoreAnswersUnpaidByDefault()
    {
        string data = DataWithFastTravels();
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ftPanel\nwait 0.5\nshow\n"
            + "click 2Star_3Pack/bottom\nwait 0.5\nshow\ntap\nclick btnQuit\nclick btnQuit\nwait 1\n"
            + "click GameSettings\nwait 1\nselect selectColor 2\nwait 1\nshow\nclick btnQuit\nwait 1\nclick OptimizationDone\nwait 1\n"
            + ToLevel + "click SkipButton\nwait 0.5\nclick ToShopView\nwait 1\nshow\nquit\n", data);
        // Screen 0 is the fast-travel panel and 1 follows the 2Star_3Pack click. Screen 2 follows
        // choosing colour 2 in the settings, which the test expects to open the shop's colour
        // view. Screen 3 follows ToShopView from a level's skip panel.
        Assert.Contains("state SHOP_VIEW", Screens(output, 0));
        Assert.Contains("skipView(Clone)/2Star_10Pack/price \"$0.99\"", Screens(output, 0));
        // Without PayingStoreProbe the store answers UserCancelled, so the tickets saved at the
        // start stay at one each.
        Assert.Contains("purchaseResult \"Purchasing product \\n2 star 3 pack\\n has failed for UserCancelled", Screens(output, 1));
        Assert.Contains("\"ftOneStar\":1,\"ftTwoStar\":1", SavedPref(data, "FastTravels"));
        Assert.Contains("state SHOP_VIEW", Screens(output, 2));
        Assert.Contains("colorView(Clone)/BUNDLE/bottom [button]", Screens(output, 2));
        Assert.Contains("state SHOP_VIEW", Screens(output, 3));
        Assert.Contains("skipView(Clone)/1Star_1Pack/bottom [button]", Screens(output, 3));
        Assert.DoesNotContain("EXCEPTION", output);

        // Run sets no origin, so the shop icon shows the no-internet panel and the galaxy map
        // stays.
        output = GameProcess.Run(ToGalaxyMap + "click ShopIcon\nwait 1\nshow\n");
        Assert.Contains("state GALAXY_MAP", Screens(output, 0));
        Assert.Contains("CG_GalaxyButtons/NoInternetPanel [image]", Screens(output, 0));
    }

    /// <summary>Run in the booted game: from here on the billing stand-in pays (this test's own call), then the typed script plays.</summary>
    public static void PayingStoreProbe()
    {
        // This is set before the commands run, so every purchase in the script is paid. The boot's
        // "wait 3" came from a string, so Console.In still holds the whole typed script.
        UnityEngine.Purchasing.StandInStore.PayForPurchases = true;
        Player.Commands(Console.In);
    }

    [Fact]
    public void PaidConsumablePacksAddTheFastTravelsTheirIdsName()
    {
        string data = GameProcess.NewDataFolder();
        // The probe flags make Start leave out "host". Passing null for posts means the server's
        // forms are not kept.
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ftPanel\nwait 0.5\n"
            + "click 1Star_1Pack/bottom\nwait 0.5\nclick 1Star_5Pack/bottom\nwait 0.5\n"
            + "click 2Star_3Pack/bottom\nwait 0.5\nclick 2Star_10Pack/bottom\nwait 0.5\nshow\nquit\n", data, null, "probe", "OnlineTests.PayingStoreProbe");
        Assert.Contains("has completed succesfully", Screens(output, 0));
        // A fresh folder starts with no tickets, so 1 + 5 one-star and 3 + 10 two-star give 6 and
        // 13.
        Assert.Contains("\"ftOneStar\":6,\"ftTwoStar\":13", SavedPref(data, "FastTravels"));
    }

    [Fact]
    public void APaidNonConsumableIsRefusedByTheReceiptCheck()
    {
        string data = GameProcess.NewDataFolder();
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ctPanel\nwait 0.5\nclick IOT/bottom\nwait 0.5\n"
            + "show\nclick btnQuit\nclick btnQuit\nwait 1\nclick GameSettings\nwait 1\nshow\nquit\n", data, null, "probe", "OnlineTests.PayingStoreProbe");
        Assert.Contains("IOT_color_pack paid", output);
        Assert.Contains("Invalid receipt, not unlocking content", output);
        Assert.DoesNotContain("OWNED", Screens(output, 0));
        // SavedPref uses First, so this also requires that a purchaseData entry was saved; it
        // throws otherwise.
        Assert.DoesNotContain("IOT", SavedPref(data, "purchaseData"));
        Assert.Contains("selectColor [dropdown 0 Default]", Screens(output, 1));
        Assert.DoesNotContain("Ice Of Titan", output);
    }

    [Fact]
    public void SettingsChangedAndDoneAreThereAfterARestartAndOpenFromALevel()
    {
        string data = GameProcess.NewDataFolder();
        // The first run only changes the settings and quits. The second uses the same folder, so
        // what it shows was read from the save.
        RunOnline(ToGalaxyMap + "click GameSettings\nwait 1\nslide MusicVolumeSlider 0.3\nslide EffectsVolumeSlider 0.4\n"
            + "click rdbEnableVibration\nselect selectColor 1\nclick OptimizationDone\nwait 1\nquit\n", data);
        string output = RunOnline("wait 6\nclick ContinueAdventureButton\nwait 3\nclick GameSettings\nwait 1\nshow\n"
            + "click OptimizationDone\nwait 1\n" + ToLevel + "click GameSettings\nwait 1\nshow\nslide EffectsVolumeSlider 0.6\n"
            + "click OptimizationDone\nwait 1.5\nshow\nquit\n", data);
        // Screen 0 is the settings opened from the galaxy map, 1 the settings opened from a level,
        // and 2 the level after Done.
        string settings = Screens(output, 0);
        Assert.Contains("MusicVolumeSlider [slider 0.3]", settings);
        Assert.Contains("EffectsVolumeSlider [slider 0.4]", settings);
        Assert.Contains("rdbEnableVibration [toggle on]", settings);
        Assert.Contains("selectColor [dropdown 1 For All Eyes]", settings);
        Assert.Contains("state GAME_OPTIMIZATION", Screens(output, 1));
        Assert.Contains("rdbEnableVibration [toggle on]", Screens(output, 1));
        Assert.Contains("state GAME_REGULAR", Screens(output, 2));
        Assert.Contains("\"effectsVolume\":0.6", SavedPref(data, "playerdata"));
    }

    [Fact]
    public void FastTravelTicketsSkipALevelWithTheirStarsAndAreUsedUp()
    {
        string data = DataWithFastTravels();
        string output = RunOnline(ToGalaxyMap + ToLevel + "click SkipButton\nwait 0.5\nshow\nclick twoStarFT\nwait 6\n"
            + "click SkipButton\nwait 0.5\nclick oneStarFT\nwait 6\nshow\nquit\n", data);
        Assert.Contains("PurchaseFTPanel(Clone)/ft1 \"x1\"", Screens(output, 0));
        Assert.Contains("PurchaseFTPanel(Clone)/ft2 \"x1\"", Screens(output, 0));
        Assert.DoesNotContain("SkipButton", Screens(output, 1));
        Assert.Contains("\"ftOneStar\":0,\"ftTwoStar\":0", SavedPref(data, "FastTravels"));
        string player = SavedPref(data, "playerdata");
        // The two-star ticket was used on map 0 and the one-star ticket on map 1, each giving that
        // many stars.
        Assert.Contains("{\"starIndex\":1,\"mapIndex\":0,\"starsCollected\":2}", player);
        Assert.Contains("{\"starIndex\":1,\"mapIndex\":1,\"starsCollected\":1}", player);
    }

    [Fact]
    public void Star7IsReachedFromStar1AndItsTutorialGivesAFreeTicketOfEachKindThatSkipsAMap()
    {
        // Tutorials 1000, 1001, 1002 and 1004 are marked seen but not 1003, which the test expects
        // to open on star 7's first map.
        string data = SaveWithSolvedStars(1);
        string output = RunOnline("wait 6\nclick ContinueAdventureButton\nwait 3\nclick star_7\nwait 5\nclick PlayButton\nwait 3\n"
            + "tap\nwait 2\nclick SkipButton\nwait 0.5\nshow\nclick oneStarFT\nwait 6\nquit\n", data);
        Assert.Contains("Tutorial being shown: 1003", output);
        Assert.Contains("PurchaseFTPanel(Clone)/ft1 \"x1\"", Screens(output, 0));
        Assert.Contains("PurchaseFTPanel(Clone)/ft2 \"x1\"", Screens(output, 0));
        // This save holds no FastTravels entry, so both tickets come from the tutorial, and using
        // the one-star ticket leaves 0 and 1.
        Assert.Contains("\"ftOneStar\":0,\"ftTwoStar\":1", SavedPref(data, "FastTravels"));
        Assert.Contains("{\"starIndex\":7,\"mapIndex\":0,\"starsCollected\":1}", SavedPref(data, "playerdata"));
    }
}
