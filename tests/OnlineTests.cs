using System.Text.Json;
using Xunit;

/// <summary>The online jobs (shop and purchases, settings, skipping with fast travels), each through a boot of the game.</summary>
public class OnlineTests
{
    // Online after the first check (5 s), then a new adventure, with the galaxy map's intro closed by a tap.
    const string ToGalaxyMap = "wait 6\nclick NewAdventureButton\nwait 3\ntap\nwait 1\n";

    static string Screens(string output, int index)
    {
        string[] screens = output.Split("=== screen: ");
        return index + 1 < screens.Length ? screens[index + 1].Split("=== end ===")[0] : "";
    }

    static string Pref(string data, string key)
    {
        using JsonDocument prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
        return prefs.RootElement.EnumerateArray().First(e => e[0].GetString() == key)[2].GetString();
    }

    /// <summary>Runs the script with the beta server as the game's only internet.</summary>
    static string RunOnline(string script, string data, params string[] flags)
    {
        var server = new BetaServer.Server();
        server.Start(0);
        try
        {
            return GameProcess.Run(script, data, "http://127.0.0.1:" + server.Port, flags);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ShopListsProductsAndTheStoreAnswersUnpaidByDefault()
    {
        string data = GameProcess.NewDataFolder();
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ftPanel\nwait 0.5\nshow\n"
            + "click 2Star_3Pack/bottom\nwait 0.5\nshow\ntap\nclick btnQuit\nclick btnQuit\nwait 1\n"
            + "click GameSettings\nwait 1\nselect selectColor 2\nwait 1\nshow\nquit\n", data);
        Assert.Contains("state SHOP_VIEW", Screens(output, 0));
        Assert.Contains("skipView(Clone)/2Star_10Pack/price \"$0.99\"", Screens(output, 0));
        Assert.Contains("purchaseResult \"Purchasing product \\n2 star 3 pack\\n has failed for UserCancelled", Screens(output, 1));
        Assert.Contains("\"ftTwoStar\":0", Pref(data, "FastTravels"));
        Assert.Contains("state SHOP_VIEW", Screens(output, 2));
        Assert.Contains("colorView(Clone)/BUNDLE/bottom [button]", Screens(output, 2));
        Assert.DoesNotContain("EXCEPTION", output);

        output = GameProcess.Run(ToGalaxyMap + "click ShopIcon\nwait 1\nshow\n");
        Assert.Contains("state GALAXY_MAP", Screens(output, 0));
        Assert.Contains("CG_GalaxyButtons/NoInternetPanel \"No internet connection\"", Screens(output, 0));
    }

    [Fact]
    public void PaidConsumablePacksAddTheFastTravelsTheirIdsName()
    {
        string data = GameProcess.NewDataFolder();
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ftPanel\nwait 0.5\n"
            + "click 1Star_1Pack/bottom\nwait 0.5\nclick 1Star_5Pack/bottom\nwait 0.5\n"
            + "click 2Star_3Pack/bottom\nwait 0.5\nclick 2Star_10Pack/bottom\nwait 0.5\nshow\nquit\n", data, "PayForPurchases=true");
        Assert.Contains("has completed succesfully", Screens(output, 0));
        Assert.Contains("\"ftOneStar\":6,\"ftTwoStar\":13", Pref(data, "FastTravels"));
    }

    [Fact]
    public void APaidNonConsumableIsRefusedByTheReceiptCheck()
    {
        string data = GameProcess.NewDataFolder();
        string output = RunOnline(ToGalaxyMap + "click ShopIcon\nwait 1\nclick ctPanel\nwait 0.5\nclick IOT/bottom\nwait 0.5\n"
            + "show\nclick btnQuit\nclick btnQuit\nwait 1\nclick GameSettings\nwait 1\nshow\nquit\n", data, "PayForPurchases=true");
        Assert.Contains("IOT_color_pack paid", output);
        Assert.Contains("Invalid receipt, not unlocking content", output);
        Assert.DoesNotContain("OWNED", Screens(output, 0));
        Assert.DoesNotContain("IOT", Pref(data, "purchaseData"));
        Assert.Contains("selectColor [dropdown 0 Default]", Screens(output, 1));
        Assert.DoesNotContain("Ice Of Titan", output);
    }

    [Fact]
    public void SettingsChangedAndDoneAreThereAfterARestart()
    {
        string data = GameProcess.NewDataFolder();
        RunOnline(ToGalaxyMap + "click GameSettings\nwait 1\nslide MusicVolumeSlider 0.3\nslide EffectsVolumeSlider 0.4\n"
            + "click rdbEnableVibration\nselect selectColor 1\nclick OptimizationDone\nwait 1\nquit\n", data);
        string output = RunOnline("wait 6\nclick ContinueAdventureButton\nwait 3\nclick GameSettings\nwait 1\nshow\n", data);
        string settings = Screens(output, 0);
        Assert.Contains("MusicVolumeSlider [slider 0.3]", settings);
        Assert.Contains("EffectsVolumeSlider [slider 0.4]", settings);
        Assert.Contains("rdbEnableVibration [toggle on]", settings);
        Assert.Contains("selectColor [dropdown 1 For All Eyes]", settings);
    }
}
