/*
 * Drives booted games through scripted command strings (waits, clicks, taps, key presses, show,
 * quit) and checks the screen dumps, the saved preferences and the log. Where a test needs game
 * objects directly, it names a static probe that runs inside the game's own process. The database,
 * save and state-stack probes assert in-game and print a fixed sentence only when every assertion
 * passes, so their facts look for that sentence alone. Runs handed the same data folder carry the
 * save from one boot to the next.
 */
using System.Text.Json;
using UnityEngine;
using Xunit;
using static GameProcess;

/// <summary>
/// The adventure up to the level (new / continue and the save, the galaxy map, the portal, the reader), each
/// through a boot of the game, and the rules they rest on: the game database's queries, the save, the state stack.
/// </summary>
public class AdventureTests
{
    /// <summary>
    /// Each boot script starts with this wait so that the main menu is up before the first click.
    /// </summary>
    const string ToMenu = "wait 3\n";

    [Fact]
    public void NewAdventureIsSavedContinuedAndReplacedOnlyAfterConfirmation()
    {
        // One folder serves all three runs below, so each boot starts from the save the previous
        // run wrote.
        string data = GameProcess.NewDataFolder();
        // The first run starts an adventure, taps past the intro and travels to star 1000, and
        // quitting writes the save. The save must then hold star 1000 as the current star.
        string output = GameProcess.Run(ToMenu + "click NewAdventureButton\nwait 2\ntap\nwait 1\nclick star_1000\nwait 5\nquit\n", data);
        Assert.Contains("\"currentStarIndex\":1000", SavedPref(data, "playerdata"));

        // With a save present the menu offers Continue, and New Adventure asks first. No backs
        // out, and Continue opens the galaxy map without the intro tutorial. The three shows give
        // screens 0, 1 and 2 in turn.
        output = GameProcess.Run(ToMenu + "show\nclick NewAdventureButton\nwait 1.5\nshow\nclick NoButton\nwait 1.5\n"
            + "click ContinueAdventureButton\nwait 2\nshow\nquit\n", data);
        Assert.Contains("CG_MainMenuButtons/ContinueAdventureButton [button]", Screens(output, 0));
        Assert.Contains("state CONFIRM_NEW_ADVENTURE", Screens(output, 1));
        Assert.Contains("state GALAXY_MAP", Screens(output, 2));
        Assert.DoesNotContain("IntroTutorialScreen", Screens(output, 2));
        Assert.Contains("\"currentStarIndex\":1000", SavedPref(data, "playerdata"));
        Assert.DoesNotContain("EXCEPTION", output);

        // Yes replaces the adventure: the intro tutorial returns and the save goes back to star 1.
        // The comma after the 1 keeps the check from matching 1000.
        output = GameProcess.Run(ToMenu + "click NewAdventureButton\nwait 1.5\nclick YesButton\nwait 2\nshow\nquit\n", data);
        Assert.Contains("IntroTutorialScreen/introText", Screens(output, 0));
        Assert.Contains("\"currentStarIndex\":1,", SavedPref(data, "playerdata"));
    }

    [Fact]
    public void GalaxyMapShowsTheIntroOnceAndAStarClickTravelsToTheReader()
    {
        // The shows come 2 s after New Adventure (screen 0), after the menu button (1), 1 s after
        // the star click (2, still the map) and 4 s later (3, the reader).
        string output = GameProcess.Run(ToMenu + "click NewAdventureButton\nwait 2\nshow\ntap\nwait 1\nclick GalaxyToMenu\nwait 2\nshow\n"
            + "click ContinueAdventureButton\nwait 2\nclick star_1000\nwait 1\nshow\nwait 4\nshow\n");
        string galaxy = Screens(output, 0);
        Assert.Contains("state GALAXY_MAP", galaxy);
        Assert.Contains("IntroTutorialScreen/introText", galaxy);
        // The way back to the menu is locked while the intro shows; after the tap the same button
        // reaches the menu.
        Assert.Contains("GalaxyToMenu [button, locked]", galaxy);
        // The trailing space matches star_1 itself rather than star_1000 or any longer name.
        Assert.Contains("StarMap_0/Stars/star_1 ", galaxy);
        Assert.Contains("StarMap_0/Stars/star_1000/star_number(Clone)/Text (27.2, -7.9) \"Earth\"", galaxy);
        // On a new adventure no star_2 node appears at all.
        Assert.DoesNotContain("star_2", galaxy);
        Assert.Contains("state MENU_MAIN", Screens(output, 1));
        Assert.Contains("state GALAXY_MAP", Screens(output, 2));
        Assert.DoesNotContain("IntroTutorialScreen", Screens(output, 2));
        Assert.Contains("state READER_SCREEN", Screens(output, 3));
        Assert.Contains("StarName \"First Training Field\"", Screens(output, 3));
        Assert.DoesNotContain("EXCEPTION", output);
    }

    [Fact]
    public void PortalLeadsToGalaxyOneThroughTheEpisodeIntroAndBack()
    {
        // With stars 1 and 2 solved, galaxy 0's map offers portal_100 (screen 0). Taking it shows
        // the episode intro (1), then the reader at Vega (2). Back on the map, galaxy 1 offers
        // portal_98 (3), which leads back to galaxy 0 with no StarMap_1 left (4).
        string output = GameProcess.Run(ToMenu + "click ContinueAdventureButton\nwait 2\nshow\nclick star_1000\nwait 6\nclick GalaxyButton\nwait 2\nclick portal_100\nwait 1.5\nshow\nwait 8\nshow\n"
            + "click GalaxyButton\nwait 2\nshow\nclick portal_98\nwait 6\nshow\n", SaveWithSolvedStars(1, 2));
        Assert.Contains("StarMap_0/Stars/portal_100", Screens(output, 0));
        Assert.Contains("state INTRO_TEXT", Screens(output, 1));
        Assert.Contains("galaxyChangePanel/episode \"EPISODE 2\"", Screens(output, 1));
        Assert.Contains("galaxyChangePanel/Text_3 \"The journey goes on.\"", Screens(output, 1));
        Assert.Contains("state READER_SCREEN", Screens(output, 2));
        Assert.Contains("\"\\nVega: a bright star of the second galaxy.\\n\"", Screens(output, 2));
        Assert.Contains("StarName \"Vega\"", Screens(output, 2));
        Assert.Contains("SynopsisButton [button, locked]", Screens(output, 2));
        Assert.Contains("state GALAXY_MAP", Screens(output, 3));
        Assert.Contains("StarMap_1/Stars/portal_98", Screens(output, 3));
        Assert.Contains("StarMap_1/Stars/star_101/star_number(Clone)/Text (30, -4) \"16\"", Screens(output, 3));
        Assert.Contains("state GALAXY_MAP", Screens(output, 4));
        Assert.Contains("StarMap_0/Stars/star_2 ", Screens(output, 4));
        Assert.DoesNotContain("StarMap_1", Screens(output, 4));
        Assert.DoesNotContain("EXCEPTION", output);
    }

    [Fact]
    public void ReaderShowsTheStoryTogglesTheJournalAndPlaysTheFirstUnsolvedMap()
    {
        // Star 1 is solved, so its reader opens on the scan result with Replay. The journal button
        // flips to the story paragraphs and back. Unsolved star 2 has its journal locked and
        // offers Play.
        string output = GameProcess.Run(ToMenu + "click ContinueAdventureButton\nwait 2\nclick star_1\nwait 2\nshow\n"
            + "click SynopsisButton\nframes 2\nshow\nclick SynopsisButton\nframes 2\nshow\nclick GalaxyButton\nwait 2\n"
            + "click star_2\nwait 5\nshow\nclick PlayButton\nwait 2\nshow\n", SaveWithSolvedStars(1));
        string scan = Screens(output, 0);
        Assert.Contains("StarName \"Titan\"", scan);
        Assert.Contains("StoryTextParagraph0 \"\\nTitan: a moon wrapped in orange haze.\\n\"", scan);
        Assert.Contains("PlayButton/Text \"Replay\"", scan);
        // While the journal shows, the button's label offers the way back to the scan result.
        Assert.Contains("SynopsisButton/Text \"Scan Result\"", Screens(output, 1));
        Assert.Contains("StoryTextParagraph1 \"The signal from Titan repeats every night.\\n\"", Screens(output, 1));
        Assert.Contains("StoryTextParagraph5 \"The lights answer.\\n\"", Screens(output, 1));
        Assert.Contains("SynopsisButton/Text \"Journal\"", Screens(output, 2));
        Assert.Contains("orange haze", Screens(output, 2));
        Assert.Contains("StarName \"Enceladus\"", Screens(output, 3));
        Assert.Contains("SynopsisButton [button, locked]", Screens(output, 3));
        Assert.Contains("PlayButton/Text \"Play\"", Screens(output, 3));
        // Play loads map 0 of star 2, its first unsolved map.
        Assert.Contains("Load game with Star: 2 Map: 0", output);
        Assert.Contains("state GAME_REGULAR", Screens(output, 4));

        // Two of star 1's maps solved: they can be replayed and the third played, the rest wait.
        string partly = "{\"adventureStarted\":true,\"currentStarIndex\":1,\"galaxiesOwned\":[0],\"solvedMaps\":[{\"starIndex\":1,\"solvedMaps\":2}],\"seenTutorials\":[1000,1001,1002]}";
        // The save is written into a fresh data folder under the playerdata preference. solvedMaps
        // 2 for star 1 opens markers 1 and 2 and locks marker 3.
        string markers = Screens(GameProcess.Run(ToMenu + "click ContinueAdventureButton\nwait 2\nclick star_1\nwait 2\nshow\n",
            DataWithSave(new[] { "playerdata", "s", partly })), 0);
        Assert.Contains("StarStageMarkers/marker1 [button]", markers);
        Assert.Contains("StarStageMarkers/marker2 [button]", markers);
        Assert.Contains("StarStageMarkers/marker3 [button, locked]", markers);
    }

    /// <summary>Star 1, 2 and 7 solved: all of galaxy 0's stars are out, more than the star camera sees at once.</summary>
    public static void GalaxyScrollProbe()
    {
        // Both camera transforms are found by name before Continue, and their heights are read
        // once the map is up.
        Transform stars = GameObject.Find("GalaxyCamera_Stars_1").transform, background = GameObject.Find("GalaxyCamera_1").transform;
        Player.Commands(new StringReader("click ContinueAdventureButton\nwait 3\n"));
        // Only the sign of each camera's move is printed, so the check does not hang on the
        // swipe's exact distance.
        float starsY = stars.position.y, backgroundY = background.position.y;
        Player.Commands(new StringReader("swipe 500 1000 500 700\nwait 1\n"));
        Console.WriteLine("stars " + Math.Sign(stars.position.y - starsY) + " background " + Math.Sign(background.position.y - backgroundY));
        // Two long swipes the other way run past the end of the map, so the printed heights are
        // where scrolling stops.
        Player.Commands(new StringReader("swipe 500 700 500 1900\nswipe 500 700 500 1900\nwait 1\n"));
        Console.WriteLine("bottom " + stars.position.y + " " + background.position.y);
    }

    [Fact]
    public void TheGalaxyMapScrollsWithASwipeAndTheBackgroundFollows()
    {
        // The empty script plus the probe arguments make this boot run GalaxyScrollProbe on a save
        // with stars 1, 2 and 7 solved.
        string output = GameProcess.Run("", SaveWithSolvedStars(1, 2, 7), null, "probe", "AdventureTests.GalaxyScrollProbe");
        Assert.Contains("stars 1 background 1", output);   // a swipe down moves both cameras up
        Assert.Contains("bottom -5 -10", output);           // the lowest star's margin, the background's bottom marker
    }

    /// <summary>A second star picked while the ship still travels to the first (here the ship is never on screen, so it arrives at once).</summary>
    public static void ShipProbe()
    {
        // The handler counts every PortalReceived event for the rest of this probe's process.
        int arrivals = 0;
        GameEvents.PortalReceived += galaxyPortal => arrivals++;
        // Two star clicks are signalled with their indexes swapped, 10 frames apart, so the second
        // arrives while the first trip may still run.
        GameEvents.SignalStarClickHandled(1000, 1, false);
        Engine.Frames(10);
        GameEvents.SignalStarClickHandled(1, 1000, false);
        Engine.RunSeconds(0.5f);
        // Half a second later the ship must sit at star 1000 plus the ship offset, the last star
        // picked.
        Vector3 ship = WorldScript.instance.shipContainer.transform.position, star = StarUtils.StarByIndex(1000).transform.position;
        Console.WriteLine("ship at star 1000: " + (ship == star + (Vector3)GameConstants.SHIP_STAR_OFFSET));
        // Four more seconds let any pending arrival fire; the fact expects two arrivals in all.
        Engine.RunSeconds(4);
        Console.WriteLine("arrivals: " + arrivals);
    }

    [Fact]
    public void TheShipGoesToTheLastStarPickedAndArrivesOnceATeleport()
    {
        string output = GameProcess.Probe("AdventureTests.ShipProbe");
        Assert.Contains("ship at star 1000: True", output);
        Assert.Contains("arrivals: 2", output);
    }

    /// <summary>The game's database class on a small database of a few rows, in a new data folder.</summary>
    static GameDatabase SmallDatabase(string name)
    {
        // The database file is written into the StreamingAssets folder of a fresh data folder,
        // under the given name.
        string folder = GameProcess.NewDataFolder();
        Directory.CreateDirectory(Path.Combine(folder, "StreamingAssets"));
        using (var db = new SQLite4Unity3d.SQLiteConnection(Path.Combine(folder, "StreamingAssets", name),
            SQLite4Unity3d.SQLiteOpenFlags.ReadWrite | SQLite4Unity3d.SQLiteOpenFlags.Create))
        {
            // Only the three tables these probes query are created.
            db.Execute("CREATE TABLE GridJSON (id INTEGER PRIMARY KEY AUTOINCREMENT, slot INTEGER, name TEXT, grid_data TEXT, star_index INTEGER, order_in_star INTEGER, sequenceID INTEGER, maxSwipe INTEGER)");
            db.Execute("CREATE TABLE StoryText (id INTEGER PRIMARY KEY AUTOINCREMENT, star INTEGER, scan_result TEXT, text_star_1 TEXT, text_star_2 TEXT, text_star_3 TEXT)");
            db.Execute("CREATE TABLE GalaxyIntroText (id INTEGER PRIMARY KEY AUTOINCREMENT, galaxy INTEGER, text_1 TEXT, text_2 TEXT, text_3 TEXT)");
            // Every map row gets slot -1. Star 5's rows go in out of order (order_in_star 2 before
            // 1), so only a query that sorts by order_in_star finds 'first' first.
            string grid = "INSERT INTO GridJSON (slot, grid_data, star_index, order_in_star, maxSwipe) VALUES (-1, ?, ?, ?, ?)";
            db.Execute(grid, "second", 5, 2, 4);
            db.Execute(grid, "first", 5, 1, 2);
            db.Execute(grid, "other", 6, 1, 1);
            // Star 5's second story part is empty, which LoadText turns into 'To be continued...'.
            db.Execute("INSERT INTO StoryText (star, scan_result, text_star_1, text_star_2, text_star_3) VALUES (?, ?, ?, ?, ?)", 5, "scan", "one", "", "three");
            // Star 9 has only a scan result; it starts with an image directive followed by lines,
            // for the reader check at the end of DatabaseProbe.
            db.Execute("INSERT INTO StoryText (star, scan_result) VALUES (?, ?)", 9, "{image_star: 2}\nunder the image\n\n \nplain");
            db.Execute("INSERT INTO GalaxyIntroText (galaxy, text_1, text_2, text_3) VALUES (?, ?, ?, ?)", 1, "a", "b", "c");
        }
        // Only inside a probe's own process: the game's data folders move to this one.
        Environment.SetEnvironmentVariable(Application.DataPathSetting, folder);
        // Both paths must point at the folder before the GameDatabase is constructed so that it
        // opens the file just written.
        Environment.SetEnvironmentVariable(Application.PersistentDataPathSetting, folder);
        return new GameDatabase(name);
    }

    public static void DatabaseProbe()
    {
        GameDatabase db = SmallDatabase("adventure_db");
        // Maps are counted from 0 in order_in_star order: 0 gives 'first' (order 1) and 1 gives
        // 'second'. An index past the end, such as 7, still gives the last map.
        Assert.Equal("first", db.LoadGridByStarIndex(5, 0));
        Assert.Equal("second", db.LoadGridByStarIndex(5, 1));
        Assert.Equal("second", db.LoadGridByStarIndex(5, 7));
        // A star with no map rows gives null.
        Assert.Null(db.LoadGridByStarIndex(7, 0));
        // Map 9 of star 5 is past the end, so it gets the last map's maxSwipe, 4.
        Assert.Equal(4, db.LoadOptimumSwipeForMap(5, 9));
        Assert.Equal(2, db.LoadGridJSONByStarIndex(5, 0).maxSwipe);
        Assert.Equal(2, db.MapCountInStar(5));
        Assert.Equal(0, db.MapCountInStar(7));

        // With true, LoadText returns the scan result. With false, the collected-star count (1 to
        // 3) sets how many story parts are joined, each after an {image_star:n} line. A count of 0
        // or 4, or a star without story such as 6, gives 'Could not load text'.
        Assert.Equal("scan", db.LoadText(5, 0, true));
        Assert.Equal("{image_star:1}\n\none", db.LoadText(5, 1, false));
        Assert.Equal("{image_star:1}\n\none\n\n{image_star:2}\n\nTo be continued...", db.LoadText(5, 2, false));
        Assert.EndsWith("{image_star:3}\n\nthree", db.LoadText(5, 3, false));
        Assert.Equal("Could not load text", db.LoadText(5, 0, false));
        Assert.Equal("Could not load text", db.LoadText(5, 4, false));
        Assert.Equal("Could not load text", db.LoadText(6, 1, false));
        // The intro comes back as the row's three text columns; a galaxy with no row gives null.
        Assert.Equal(new List<string> { "a", "b", "c" }, db.LoadGalaxyIntroText(1));
        Assert.Null(db.LoadGalaxyIntroText(2));

        // The reader's paragraphs: a star image directive makes a paragraph an image, whatever
        // lines follow it.
        WorldScript.instance.gameDatabase = db;
        StoryManager story = WorldScript.instance.storyManager;
        story.SetStar(9);
        story.SetBeforeAfter(true);
        // Star 9's directive and the two lines after it make the '\n\n' image paragraph, and
        // 'plain' becomes a text paragraph. The blank and space-only lines add no paragraph.
        Assert.Equal(new[] { "\n\n", "plain\n" }, story.GetParagraphContents().Select(p => p.text));
        Console.WriteLine("database rules hold");
    }

    [Fact]
    public void DatabaseFindsMapsByPositionInTheStarAndStoryByCollectedStars()
    {
        // A failing in-game assertion stops the probe before it prints, so this check fails with
        // it.
        Assert.Contains("database rules hold", GameProcess.Probe("AdventureTests.DatabaseProbe"));
    }

    public static void SaveProbe()
    {
        WorldScript world = WorldScript.instance;
        world.gameDatabase = SmallDatabase("player_db");
        // The saved data sits at map 2 of star 5 in galaxy 1. MarkAsSolved records one solved map
        // at star 5, as the load check confirms.
        PlayerData saved = new PlayerData { adventureStarted = true, currentGalaxy = 1, currentStarIndex = 5, currentMapInStar = 2 };
        saved.MarkAsSolved();
        saved.seenTutorials.Add(1002);
        world.playerData = saved;
        saved.SaveToDatabase();

        // Loading puts a new object in world.playerData rather than filling the saved one, so the
        // checks read it from the world.
        saved.LoadFromDatabase();
        PlayerData loaded = world.playerData;
        loaded.DeregisterHandlers();
        Assert.NotSame(saved, loaded);
        Assert.True(loaded.adventureStarted);
        Assert.Equal(1, loaded.currentGalaxy);
        Assert.Equal(5, loaded.currentStarIndex);
        // The running map is not kept: 2 was saved, and 0 comes back.
        Assert.Equal(0, loaded.currentMapInStar);
        Assert.Equal(1, loaded.SolvedMapCountAtStar(5));
        Assert.Equal(new List<int> { 1002 }, loaded.seenTutorials);
        // A guid is present after loading although none was set here.
        Assert.False(string.IsNullOrEmpty(loaded.guid));
        Console.WriteLine("save rules hold");
    }

    [Fact]
    public void PlayerDataSavedAndLoadedKeepsProgressButNotTheRunningMap()
    {
        Assert.Contains("save rules hold", GameProcess.Probe("AdventureTests.SaveProbe"));
    }

    public static void StateStackProbe()
    {
        // The game's frames run the transitions (fades take up to a second).
        void Settle()
        {
            Engine.RunSeconds(2);
        }
        // The booted game is at the main menu.
        GameStateManager.EnterNewState(GameState.CONFIRM_NEW_ADVENTURE);
        Settle();
        // SHOP_VIEW is entered during GALAXY_MAP's transition and does not take: after settling
        // the state is still GALAXY_MAP.
        GameStateManager.EnterNewState(GameState.GALAXY_MAP);
        GameStateManager.EnterNewState(GameState.SHOP_VIEW);
        Settle();
        Assert.Equal(GameState.GALAXY_MAP, GameStateManager.currentState);
        // GALAXY_MAP counts as adventure mode.
        Assert.True(GameStateManager.InAdventureMode);

        // A return made while a transition runs is dropped and leaves the stack as it is.
        GameStateManager.EnterNewState(GameState.GAME_OPTIMIZATION);
        GameStateManager.ExitStatus();
        Settle();
        // This second exit, made after settling, leaves GAME_OPTIMIZATION for GALAXY_MAP.
        GameStateManager.ExitStatus();
        Settle();
        Assert.Equal(GameState.GALAXY_MAP, GameStateManager.currentState);

        GameStateManager.EnterNewState(GameState.READER_SCREEN);
        Settle();
        GameStateManager.EnterNewState(GameState.GAME_REGULAR);
        Settle();
        // ExitIntoStatus goes from GAME_REGULAR straight to GALAXY_MAP, past READER_SCREEN.
        GameStateManager.ExitIntoStatus(GameState.GALAXY_MAP);
        Settle();
        Assert.Equal(GameState.GALAXY_MAP, GameStateManager.currentState);
        // From GALAXY_MAP one exit lands on MENU_MAIN rather than CONFIRM_NEW_ADVENTURE, which was
        // entered before it.
        GameStateManager.ExitStatus();
        Settle();
        Assert.Equal(GameState.MENU_MAIN, GameStateManager.currentState);
        Assert.False(GameStateManager.InAdventureMode);
        Console.WriteLine("state rules hold");
    }

    [Fact]
    public void StateStackReturnsToTheStateBelowAndSkipsTheConfirmation()
    {
        Assert.Contains("state rules hold", GameProcess.Probe("AdventureTests.StateStackProbe"));
    }
}
