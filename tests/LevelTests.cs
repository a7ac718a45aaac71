using UnityEngine;
using Xunit;
using static GameProcess;

/// <summary>
/// Playing a level, its result and the tutorials, each through a boot of the game on star 1
/// (Titan): 1 won by a swipe right, 2 needs the tile at (-1, 0) turned once first, 3 has a mine on the left,
/// 4 a weak tile, 5 a pusher, 6 an attractor at (-1, 0) that pulls the charge round a corner when turned.
/// </summary>
public class LevelTests
{
    // Menu, new adventure, the galaxy intro closed, star 1, the reader (a tap closes a recap it may
    // open), Play: the first map of star 1.
    const string ToFirstMap = "wait 3\nclick NewAdventureButton\nwait 2\ntap\nwait 8\ntap\nwait 1\nclick star_1\nwait 4\n"
        + "tap\nwait 2\nclick PlayButton\nwait 3\n";
    // Wins of maps 1-5; the result screen closes by itself and the next map loads.
    static readonly string[] Wins = { "key D\nwait 6\n", "tap -1 0\nwait 1\nkey D\nwait 6\n", "key D\nwait 6\n", "key D\nwait 6\n", "key D\nwait 6\n" };

    static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void ALevelLoadsATileClickTurnsItASwipeMovesTheChargeAndTheButtonsWork()
    {
        string output = GameProcess.Run(ToFirstMap + "show\nclick RestartButton\nwait 1\nswipe 100 500 400 500\nwait 2\nshow\nwait 4\n"
            + "key D\nwait 2\nshow\ntap -1 0\nshow\nwait 1\nkey D\nwait 2\nshow\nwait 4\nclick ExitGameButton\nwait 2\nshow\n");
        Assert.Contains("state GAME_REGULAR", Screens(output, 0));
        Assert.Contains("world block(Clone) (-2, 2)", Screens(output, 0));
        Assert.Contains("world goal(Clone) (-1, 2)", Screens(output, 0));
        Assert.Contains("swipeCounter \"moves used\\n0\"", Screens(output, 0));
        Assert.Contains("[GoogleAnalytics] event map_event/restart", output);
        Assert.Contains("state GAME_OVER", Screens(output, 1));
        Assert.Contains("moveCounter/counter \"1\"", Screens(output, 1));
        Assert.Contains("state GAME_REGULAR", Screens(output, 2));
        Assert.Contains("player: tapped block(Clone)", output);
        Assert.Contains("world block(Clone) (-1, 0) colours 1000", Screens(output, 3));   // turning: its colours turn when the turn ends
        Assert.Contains("state GAME_OVER", Screens(output, 4));
        Assert.Contains("state READER_SCREEN", Screens(output, 5));
        Assert.DoesNotContain("EXCEPTION", output);
    }

    [Fact]
    public void ASwipeThatMovesNoChargeAndAnAttractorPullByATapCountNoMove()
    {
        // Map 1: W runs into the wall, on the fresh map and after Restart; map 6: W, then a tap turns the attractor, which pulls the charge.
        string output = GameProcess.Run(ToFirstMap + "key W\nwait 1\nshow\nclick RestartButton\nwait 1\nkey W\nwait 1\nkey D\nwait 2.5\nshow\nwait 4\n"
            + string.Concat(Wins.Skip(1)) + "key W\nwait 1\ntap -1 0\nwait 2\nshow\n");
        Assert.Contains("swipeCounter \"moves used\\n0\"", Screens(output, 0));
        Assert.Contains("moveCounter/counter \"1\"", Screens(output, 1));
        Assert.Contains("world attractor(Clone) (-1, 0) colours 1111 charges 1", Screens(output, 2));
        Assert.Contains("swipeCounter \"moves used\\n0\"", Screens(output, 2));
    }

    [Fact]
    public void TheResultCountsStarsSavesThemAndLeadsOnLossesReplayTheMap()
    {
        string data = GameProcess.NewDataFolder();
        string output = GameProcess.Run(ToFirstMap + "key D\nwait 2.5\nshow\nwait 4\n" + Wins[1] + "key A\nwait 6\n"
            + Wins[2] + Wins[3] + Wins[4] + string.Concat("DADADSD".Select(k => "key " + k + "\nwait 0.5\n")) + "wait 2\nshow\nwait 5\ntap\nwait 2\nshow\n", data);
        Assert.Contains("resultView(Clone)/StarCollection/starHollow3/starFull", Screens(output, 0));
        Assert.Equal(2, Count(output, "Load game with Star: 1 Map: 2"));
        Assert.Contains("starHollow/starFull", Screens(output, 1));
        Assert.DoesNotContain("starHollow2/starFull", Screens(output, 1));
        Assert.Contains("Tutorial being shown: 1000", output);
        Assert.Contains("state READER_SCREEN", Screens(output, 2));
        string save = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
        Assert.Contains("starsFromMap", save);
        Assert.DoesNotContain("EXCEPTION", output);
    }

    [Fact]
    public void AMapTutorialOpensFirstAndTheHelpPanelMarksLockedRecapsAndReopensAfterOne()
    {
        string output = GameProcess.Run(ToFirstMap + "click TutorialButton\nwait 1\nshow\nclick TutorialBM\nwait 1.5\nshow\ntap\nwait 2\nshow\n"
            + "click btnBackToGame\nwait 1.5\nshow\n");
        Assert.Contains("TutorialBM [button] [image]", Screens(output, 0));
        Assert.Contains("TutorialBM/Text \"basic movement\"", Screens(output, 0));
        Assert.Contains("TutorialSMC [button, locked] [image]", Screens(output, 0));
        Assert.Contains("TutorialSMC/Text \"???\"", Screens(output, 0));
        Assert.Contains("state GAME_TUTORIAL_SCREEN", Screens(output, 1));
        Assert.Contains("Tutorial being shown: 1", output);
        Assert.Contains("state GAME_REGULAR", Screens(output, 2));
        Assert.Contains("TutorialHelpPanel(Clone)/btnBackToGame", Screens(output, 2));
        Assert.DoesNotContain("TutorialHelpPanel", Screens(output, 3));
        Assert.DoesNotContain("EXCEPTION", output);

        // The tutorial star's first map opens its tutorial first; a tap (after a second) closes it.
        output = GameProcess.Run("wait 3\nclick NewAdventureButton\nwait 2\ntap\nwait 8\ntap\nwait 1\nclick star_1000\nwait 6\n"
            + "click PlayButton\nwait 4\nshow\ntap\nwait 2\nshow\n");
        Assert.Contains("Tutorial being shown: 1\n", output.Replace("\r", ""));
        Assert.Contains("state GAME_TUTORIAL_SCREEN", Screens(output, 0));
        Assert.Contains("state GAME_REGULAR", Screens(output, 1));
        Assert.Contains("Load game with Star: 1000 Map: 0", output);
    }

    /// <summary>On the galaxy map: a swipe whose touch ends while the game is paused, then another swipe.</summary>
    public static void SwipeProbe()
    {
        int swipes = 0;
        GameEvents.SwipePerformed += direction => swipes++;
        Player.Commands(new StringReader("click NewAdventureButton\nwait 2\ntap\nwait 1\n"));
        Engine.Swipe(new Vector2(100, 500), new Vector2(400, 500));
        Engine.Frames(2);
        GameEvents.SignalGamePaused(true);
        Engine.Frames(2);
        GameEvents.SignalGamePaused(false);
        Engine.Frames(1);
        Engine.Swipe(new Vector2(100, 500), new Vector2(400, 500));
        Engine.Frames(3);
        Console.WriteLine("swipes: " + swipes);
    }

    [Fact]
    public void AFingerLiftedWhilePausedSwipesAgainOnItsNextTouch()
    {
        Assert.Contains("swipes: 2", GameProcess.Probe("LevelTests.SwipeProbe"));
    }

    [Fact]
    public void TwoTurnsPointTheConnectorDownAndASwipeRightMovesNothing()
    {
        // Map 2: the charge's one connector points up; one turn points it right at the sink, two turn it down.
        string output = GameProcess.Run(ToFirstMap + Wins[0] + "tap -1 0\nwait 1\ntap -1 0\nwait 1\nkey D\nwait 2\nshow\n");
        Assert.Contains("state GAME_REGULAR", Screens(output, 0));
        Assert.Contains("world block(Clone) (-1, 0) colours 0010 charges 1", Screens(output, 0));
    }
}
