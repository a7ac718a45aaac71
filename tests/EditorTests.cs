/*
 * Boots the game with the editor or archive flag set and drives the level editor by keys and
 * clicks. The checks cover its files screen against the game database and its TCP server on local
 * port 25025, which a client in the test talks to. Probes then check slot saves and connector
 * batches inside a running game. The TCP test starts the process itself and types commands one at
 * a time while reading its output in the background, because a message is taken only in a frame
 * that a typed command runs.
 */
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using SQLite4Unity3d;
using Xunit;
using static GameProcess;

/// <summary>
/// The level editor, its files screen, its TCP command server and the archive screen, behind flags set before
/// boot; then the rules they rest on. The editor tests share this class so that only one game at a time
/// listens on the editor's port.
/// </summary>
public class EditorTests
{
    const string Editor = "SHOW_EDITOR_BUTTON=True";
    /// <summary>
    /// SingleGameButton on the menu opens the editor.
    /// </summary>
    const string ToEditor = "wait 3\nclick SingleGameButton\nwait 2\n";

    // A level won by one swipe right: a tile with a charge and colour 1 on its right, a sink right of it.
    static readonly string Level = Grid((0, 0, "no_effect", 1, "0,1,0,0"), (1, 0, "sink", 0, "0,0,0,1"));

    [Fact]
    public void TheEditorBuildsALevelKeepsItInMemoryPlaysItAndGoesBackToTheMenu()
    {
        // Edit mode: a tile with colour 1 right, a charge, not rotatable; a sink right of it with colour 1 left.
        string output = GameProcess.Run(ToEditor + "show\nkey E\nframes 1\nkey F4\nframes 1\nkey D\nkey P\nkey R\n"
            + "key RightArrow\nkey F5\nframes 1\nkey A\nframes 1\nclick Write\nframes 1\nkey Delete\nframes 1\nshow\n"
            + "click MemoryOpsPanel(Clone)/Read\nframes 1\nkey LeftArrow\nkey KeypadMultiply\nshow\n"
            + "key E\nwait 1\nkey D\nwait 3\nshow\ntap\nwait 3\nshow\nclick ExitButton\nwait 2\nshow\n", null, null, Editor);
        Assert.Contains("state GAME_EDITOR", Screens(output, 0));
        Assert.Contains("CG_EditorButtons/ModeInfoText \"GAME MODE\"", Screens(output, 0));
        Assert.Contains("MemoryOpsPanel(Clone)/SlotName \"2 tiles\"", Screens(output, 1));
        Assert.DoesNotContain("goal(Clone)", Screens(output, 1));
        Assert.Contains("world goal(Clone) (-1, 2)", Screens(output, 2));
        Assert.Contains("Tetra [0,0] cols: 0100, effect: none, charge: 1,", output);
        Assert.Contains("rotatable: False", output);
        Assert.Contains("state GAME_OVER", Screens(output, 3));
        Assert.Contains("map_event: win", output);
        Assert.Contains("state GAME_EDITOR", Screens(output, 4));
        Assert.Contains("world goal(Clone)", Screens(output, 4));
        Assert.Contains("state MENU_MAIN", Screens(output, 5));
    }

    [Fact]
    public void TheFilesScreenSavesLoadsAndDeletesSlotsInTheGameDatabase()
    {
        string data = GameProcess.NewDataFolder();
        // Screen 0 shows slot 3 under the typed name 'mine' and slot 5 as 'grid_in_slot_5'. F2 and
        // Delete clear the world (1). Loading slot 3 brings the block back, while the just-deleted
        // slot 5 has its Load locked (2).
        string output = GameProcess.Run(ToEditor + "key E\nframes 1\nkey F4\nframes 1\nclick Files\nwait 1\n"
            + "type SaveLoadPanel_3/InputField mine\nclick SaveLoadPanel_3/SaveButton\nclick SaveLoadPanel_5/SaveButton\nframes 1\n"
            + "show\nkey F2\nwait 1\nkey Delete\nframes 1\nshow\nkey F2\nwait 1\nclick SaveLoadPanel_3/LoadButton\n"
            + "click SaveLoadPanel_5/DeleteButton\nframes 1\nshow\n", data, null, Editor);
        Assert.Contains("state GAME_EDITOR_FILES_SCREEN", Screens(output, 0));
        Assert.Contains("SaveLoadPanel_3/InputField/Placeholder \"mine\"", Screens(output, 0));
        Assert.Contains("SaveLoadPanel_5/InputField/Placeholder \"grid_in_slot_5\"", Screens(output, 0));
        Assert.DoesNotContain("block(Clone)", Screens(output, 1));
        Assert.Contains("world block(Clone)", Screens(output, 2));
        Assert.Contains("SaveLoadPanel_5/LoadButton [button, locked]", Screens(output, 2));

        // The database copy in the data folder is read directly; keeping only slots of 0 or more
        // shows that deleting slot 5 left slot 3's row.
        using var database = new SQLiteConnection(Path.Combine(data, "db_soft_launch"), SQLiteOpenFlags.ReadOnly);
        GridJSON saved = Assert.Single(database.Table<GridJSON>().Where(row => row.slot >= 0).ToList());
        Assert.Equal((3, "mine"), (saved.slot, saved.name));
        Assert.Contains("\"effect\":\"no_effect\"", saved.grid_data);

        // The next start keeps the database copy in the data folder: the slot loads back.
        output = GameProcess.Run(ToEditor + "key F2\nwait 1\nshow\nclick SaveLoadPanel_3/LoadButton\nframes 1\nshow\n", data, null, Editor);
        Assert.Contains("SaveLoadPanel_3/InputField/Placeholder \"mine\"", Screens(output, 0));
        Assert.Contains("world block(Clone)", Screens(output, 1));
    }

    [Fact]
    public void InTheEditorTheGameLoadsAndSendsTheGridOverTcp()
    {
        using Process game = GameProcess.Start(null, null, Editor);
        var output = new StringBuilder();
        // Output arrives on another thread, so the buffer is written and read under the same lock.
        game.OutputDataReceived += (_, line) => { lock (output) { output.AppendLine(line.Data); } };
        game.BeginOutputReadLine();
        // seen marks the end of the last text found, and WaitFor searches only after it, so an
        // earlier show can't satisfy a later wait.
        int seen = 0;
        void Type(string commands)
        {
            game.StandardInput.Write(commands);
            game.StandardInput.Flush();
        }
        void WaitFor(string text)
        {
            for (var clock = Stopwatch.StartNew(); ; Thread.Sleep(20))
            {
                string printed;
                lock (output) { printed = output.ToString(); }
                int at = printed.IndexOf(text, seen);
                if (at >= 0)
                {
                    seen = at + text.Length;
                    return;
                }
                // After 60 s the wait fails with the whole output in its message.
                Assert.True(clock.Elapsed.TotalSeconds < 60, "no \"" + text + "\" in:\n" + printed);
            }
        }
        // The game takes a message in a frame after it read it; frames run only on typed commands.
        string Ask(string message, string read, string then)
        {
            // Each Ask opens its own connection, and ReadToEnd returns only when the game closes
            // it after answering.
            using var client = new TcpClient("127.0.0.1", 25025) { ReceiveTimeout = 60000 };
            client.GetStream().Write(Encoding.ASCII.GetBytes(message));
            // The commands typed after the 'received' log line run the frame that handles the
            // message, then print a screen whose end marker is awaited.
            WaitFor(read);
            Type(then + "show\n");
            string answer = new StreamReader(client.GetStream()).ReadToEnd();
            WaitFor("=== end ===");
            return answer;
        }

        try
        {
            Type(ToEditor + "show\n");
            WaitFor("state GAME_EDITOR ===");
            // The GET is handled only in the frames typed after it, which first exit to the menu,
            // so the answer is __not_in_editor__.
            Assert.Equal("__not_in_editor__", Ask("GET", "GET received", "click ExitButton\nwait 1\n"));
            Type("wait 2\nclick SingleGameButton\nwait 2\nshow\n");
            WaitFor("state GAME_EDITOR ===");
            lock (output) { Assert.DoesNotContain("SocketException", output.ToString()); }   // the listener stopped quietly
            // LOAD followed by the level's grid gets an empty answer and builds the level, goal
            // included.
            Assert.Equal("", Ask("LOAD" + Level, "LOAD received", "wait 1\n"));
            string grid = Ask("GET", "GET received", "wait 1\n");
            Assert.Contains("\"x\":1,\"y\":0,\"effect\":\"sink\"", grid);
            Assert.Contains("\"x\":0,\"y\":0,\"effect\":\"no_effect\",\"charge\":1,", grid);
            lock (output) { Assert.Contains("world goal(Clone)", output.ToString()); }
            Type("key D\nwait 3\ntap\nwait 3\nshow\n");   // played and won, then back in the editor
            WaitFor("state GAME_EDITOR ===");
            Assert.Equal(grid, Ask("GET", "GET received", "wait 1\n"));   // the level as loaded, not as played
        }
        finally
        {
            // Kill(true) ends the game and any child processes even when an assertion fails, so
            // the next test can use the port.
            game.Kill(true);
        }
    }

    [Fact]
    public void ArchiveButtonOpensTheArchiveAndBackButtonLeavesIt()
    {
        string output = GameProcess.Run("wait 3\nclick ArchiveButton\nwait 2\nshow\nclick BackButton\nwait 2\nshow\n",
            null, null, "SHOW_ARCHIVE_BUTTON=True");
        Assert.Contains("state ARCHIVE", Screens(output, 0));
        Assert.Contains("CG_Archive/BackButton [button]", Screens(output, 0));
        Assert.Contains("state MENU_MAIN", Screens(output, 1));
        Assert.Contains("CG_MainMenuButtons/ArchiveButton [button]", Screens(output, 1));
    }

    public static void SlotsProbe()
    {
        GameDatabase database = WorldScript.instance.gameDatabase;
        // Star 1's map count is noted to show afterwards that slot operations leave level rows
        // alone.
        int levels = database.MapCountInStar(1);
        database.SaveGridToSlot(4, "a");
        // A first save without a name gives the slot the name grid_4.
        Console.WriteLine("new: " + database.LoadNameFromSlot(4) + " " + database.LoadGridBySlot(4));
        // A save with a name renames the slot, and a later save without one keeps 'named' and
        // replaces only the grid.
        database.SaveGridToSlot(4, "b", "named");
        database.SaveGridToSlot(4, "c");
        Console.WriteLine("kept: " + database.LoadNameFromSlot(4) + " " + database.LoadGridBySlot(4));
        // After DeleteSlot the slot is no longer in use and its grid loads as null.
        database.DeleteSlot(4);
        Console.WriteLine("deleted: " + database.GridSlotIsInUse(4) + " " + (database.LoadGridBySlot(4) == null)
            + ", levels kept " + (database.MapCountInStar(1) == levels));
    }

    [Fact]
    public void ASlotSaveKeepsItsNameUnlessGivenOneAndDeleteEmptiesOnlyTheSlot()
    {
        string output = GameProcess.Probe("EditorTests.SlotsProbe");
        Assert.Contains("new: grid_4 a", output);
        Assert.Contains("kept: named c", output);
        Assert.Contains("deleted: False True, levels kept True", output);
    }

    public static void ConnectorBatchProbe()
    {
        TetraManager grid = WorldScript.instance.tetraManager;
        // Three no_effect tiles at (0,0), (1,0) and (0,1).
        grid.Deserialize(Grid((0, 0, "no_effect", 0, "0,0,0,0"), (1, 0, "no_effect", 0, "0,0,0,0"), (0, 1, "no_effect", 0, "0,0,0,0")));
        grid.RecalculateGrid();
        // (2,2) has no tile, and (0,1) is left out of the batch.
        var batch = new List<XY> { new XY(0, 0), new XY(1, 0), new XY(2, 2) };
        // With the last argument true, colour 3 goes only on sides where two selected tiles face
        // each other. Two tiles each get one 3 and the third gets none.
        grid.SetConnectorBatch(batch, new List<int> { 3 }, new List<int> { 0, 1, 2, 3 }, true);
        Console.WriteLine("connected: " + string.Join(" ", grid.AllTetras.Select(t => string.Concat(t.colors))));
        // Without the flag the listed sides are set directly. An empty colour list clears side 1
        // of (0,0) to 0, and colour 2 on sides 0 and 3 of (0,1) gives 2002.
        grid.SetConnectorBatch(batch.Take(1).ToList(), new List<int>(), new List<int> { 1 });
        grid.SetConnectorBatch(new List<XY> { new XY(0, 1) }, new List<int> { 2 }, new List<int> { 0, 3 });
        Console.WriteLine("set: " + string.Join(" ", grid.AllTetras.Select(t => string.Concat(t.colors))));
    }

    [Fact]
    public void ConnectingASelectionColoursOnlyFacingSidesOfSelectedNeighbours()
    {
        string output = GameProcess.Probe("EditorTests.ConnectorBatchProbe");
        Assert.Contains("connected: 0300 0000 0003", output);   // (0,1) below (0,0) is not selected
        Assert.Contains("set: 0000 2002 0003", output);
    }
}
