/*
 * Boots the game by script and checks the start-up sequence, the main menu, each way to quit and
 * its save, the music and effects, the analytics log lines and whether the game goes online.
 */
using Xunit;
using static GameProcess;

/// <summary>Start-up, menu, exit, sound, analytics and the internet check, each through a boot of the game.</summary>
public class BootTests
{
    // The first state entries wait for the music to fade (1 s each): the menu is up after 3 s.
    const string ToMenu = "wait 3\n";

    [Fact]
    public void StartShowsTheIntroThenTheMainMenuAndATapSkipsTheIntro()
    {
        // At 1.2 s, frame 61, the intro text is up. Two seconds later the menu offers New
        // Adventure but no Continue.
        string output = GameProcess.Run("wait 1.2\nshow\n" + "wait 2\nshow\n");
        Assert.StartsWith("frame 61, state INTRO_TEXT", Screens(output, 0));
        Assert.Contains("CG_IntroTexts/introTextPanel", Screens(output, 0));
        Assert.Contains("state MENU_MAIN", Screens(output, 1));
        Assert.Contains("CG_MainMenuButtons/NewAdventureButton [button]", Screens(output, 1));
        Assert.DoesNotContain("ContinueAdventureButton", Screens(output, 1));

        // A tap during the intro reaches the menu within 1.1 s, sooner than the 3 s of a plain
        // start.
        output = GameProcess.Run("wait 1.2\ntap\nwait 1.1\nshow\n");
        Assert.Contains("state MENU_MAIN", Screens(output, 0));
    }

    [Fact]
    public void QuitButtonAndEscapeOnTheMenuQuitAndWriteTheSave()
    {
        // Each way of quitting gets its own fresh folder, so each save file is written by that run
        // alone.
        foreach (string quit in new[] { "click QuitButton\n", "key Escape\n" })
        {
            string data = GameProcess.NewDataFolder();
            string output = GameProcess.Run(ToMenu + quit + "show\n", data);
            // The show after quitting prints an empty screen, as nothing is left running.
            Assert.Equal("", Screens(output, 0));
            string save = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
            Assert.Contains("totalPlayTime", save);
            Assert.Contains("playerdata", save);
            Assert.DoesNotContain("EXCEPTION", output);
        }
    }

    [Fact]
    public void EscapeOutsideTheMenuAsksBeforeExiting()
    {
        string data = GameProcess.NewDataFolder();
        // Escape on the galaxy map opens the exit screen, and No returns to the map. A second
        // Escape followed by Yes quits, leaving an empty last screen and a written save.
        string output = GameProcess.Run(ToMenu + "click NewAdventureButton\nwait 2\nkey Escape\nwait 1.5\nshow\n"
            + "click NoButton\nwait 1.5\nshow\nkey Escape\nwait 1.5\nclick YesButton\nshow\n", data);
        Assert.Contains("state EXIT_GAME_STATE", Screens(output, 0));
        Assert.Contains("CG_ExitGameScreen/YesButton", Screens(output, 0));
        Assert.Contains("state GALAXY_MAP", Screens(output, 1));
        Assert.DoesNotContain("CG_ExitGameScreen", Screens(output, 1));
        Assert.Equal("", Screens(output, 2));
        Assert.Contains("totalPlayTime", File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")));
    }

    [Fact]
    public void EachStatePlaysItsMusicAndAWinItsEffect()
    {
        // Screen 0 is the menu, screen 1 a new adventure's galaxy map, and screen 2 is taken right
        // after a level of star 1 is won with D.
        string output = GameProcess.Run(ToMenu + "show\nclick NewAdventureButton\nwait 3\nshow\n"
            + "tap\nwait 8\ntap\nwait 1\nclick star_1\nwait 4\ntap\nwait 2\nclick PlayButton\nwait 3\nkey D\nwait 1\nshow\n");
        // Expected track names are read from the game's own tables rather than written out here.
        string menuMusic = GameConstants.BACKGROUND_MUSIC_INFO[GameState.MENU_MAIN].resourceName;
        string galaxyMusic = GameConstants.GALAXY_BACKGROUND_MUSIC[0].resourceName;
        Assert.Contains("audio CameraContainer/GridCamera \"" + menuMusic + "\"", Screens(output, 0));
        Assert.Contains("audio CameraContainer/GridCamera \"" + galaxyMusic + "\"", Screens(output, 1));
        Assert.Contains("audio CameraContainer/GridCamera last effect \"sfx_level_success_charge_obtained\"", Screens(output, 2));
    }

    [Fact]
    public void AnalyticsHitsAreLogged()
    {
        string output = GameProcess.Run(ToMenu + "click NewAdventureButton\nwait 1\n");
        Assert.Contains("[GoogleAnalytics] event game_started_event/", output);
        Assert.Contains("[Analytics] game_started {", output);
    }

    [Fact]
    public void TheGameIsOnlineOnlyWithTheBetaServerAndTheSetting()
    {
        // Only the RunOnline boot reports a connection and initializes the store; the plain boot
        // does neither.
        string online = RunOnline("wait 6\n");
        Assert.Contains("Has internet connection? True", online);
        Assert.Contains("[IAP] store initialized", online);
        string offline = GameProcess.Run("wait 6\n");
        Assert.Contains("Has internet connection? False", offline);
        Assert.DoesNotContain("[IAP]", offline);
    }
}
