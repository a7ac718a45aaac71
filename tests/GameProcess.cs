using System.Diagnostics;
using System.Reflection;

/// <summary>
/// Boots the game in a process of its own (GameEvents, GameStateManager and GameConstants are static):
/// this test assembly, started as `host`, sets the GameConstants flags a test needs and runs the player
/// on a typed script. Each run gets its own persistent data folder unless a test passes one to share a save.
/// Started as `probe Class.Method`, it boots the game to the main menu and then calls that static method of
/// a test class, which drives the game's own objects and prints what the test checks.
/// </summary>
public static class GameProcess
{
    public static readonly string RepoRoot = FindRepoRoot();

    public static int Main(string[] args)
    {
        foreach (string setting in args.Skip(args[0] == "probe" ? 2 : 1))
        {
            string[] pair = setting.Split('=', 2);
            FieldInfo field = typeof(GameConstants).GetField(pair[0], BindingFlags.Public | BindingFlags.Static);
            field.SetValue(null, Convert.ChangeType(pair[1], field.FieldType));
        }
        if (args[0] == "probe")
        {
            Player.Run(new StringReader("wait 3\n"));
            string[] method = args[1].Split('.');
            typeof(GameProcess).Assembly.GetType(method[0]).GetMethod(method[1]).Invoke(null, null);
            return 0;
        }
        Environment.Exit(Player.Run(Console.In));
        return 0;
    }

    /// <summary>Boots the game and runs the static probe method Class.Method in it; returns all it printed.</summary>
    public static string Probe(string classAndMethod)
    {
        return Run("", null, null, "probe", classAndMethod);
    }

    /// <summary>The index-th screen that `show` printed in a run's output ("" when there is none).</summary>
    public static string Screens(string output, int index)
    {
        string[] screens = output.Split("=== screen: ");
        return index + 1 < screens.Length ? screens[index + 1].Split("=== end ===")[0] : "";
    }

    /// <summary>A new data folder whose save (the stand-in's PlayerPrefs file) holds these entries: key, type ("s", "i"), value.</summary>
    public static string DataWithSave(params string[][] entries)
    {
        string folder = NewDataFolder();
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), System.Text.Json.JsonSerializer.Serialize(entries));
        return folder;
    }

    /// <summary>A data folder holding a started adventure (PlayerPrefs file of the stand-in) with these stars solved.</summary>
    public static string SaveWithSolvedStars(params int[] stars)
    {
        string solved = string.Join(",", stars.Select(s => "{\"starIndex\":" + s + ",\"solvedMaps\":6}"));
        string player = "{\"adventureStarted\":true,\"currentStarIndex\":1,\"galaxiesOwned\":[0],\"solvedMaps\":[" + solved
            + "],\"starsFromMap\":[{\"starIndex\":1,\"mapIndex\":0,\"starsCollected\":3}],\"seenTutorials\":[1000,1001,1002,1004]}";
        return DataWithSave(new[] { "playerdata", "s", player });
    }

    /// <summary>The value saved under key in the data folder's PlayerPrefs file.</summary>
    public static string SavedPref(string dataFolder, string key)
    {
        var entries = System.Text.Json.JsonSerializer.Deserialize<List<string[]>>(File.ReadAllText(Path.Combine(dataFolder, "PlayerPrefs.json")));
        return entries.First(e => e[0] == key)[2];
    }

    public static string NewDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Runs the script (player commands, one a line) and returns all the game printed.</summary>
    public static string Run(string script, string dataFolder = null, string httpOrigin = null, params string[] flags)
    {
        using Process process = Start(dataFolder, httpOrigin, flags);
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        Task<string> errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(script.Replace("\r", ""));
        process.StandardInput.Close();
        if (!process.WaitForExit(120000))
        {
            process.Kill(true);
            throw new TimeoutException("the game did not end:\n" + output.Result);
        }
        return output.Result + errors.Result;
    }

    /// <summary>Runs the script as Run does, with the beta-server stand-in as the game's only internet; the forms it received go into posts.</summary>
    public static string RunOnline(string script, string dataFolder = null, List<string> posts = null, params string[] flags)
    {
        var server = new BetaServer.Server();
        server.Start(0);
        try
        {
            return Run(script, dataFolder, "http://127.0.0.1:" + server.Port, flags);
        }
        finally
        {
            server.Stop();
            posts?.AddRange(server.Posts);
        }
    }

    /// <summary>A 5x5 grid of the given tiles (x, y, effect, charge, colours UP RIGHT DOWN LEFT), the rest empty.</summary>
    public static string Grid(params (int x, int y, string effect, int charge, string colors)[] tiles)
    {
        return "{\"tetraGrid\":[" + string.Join(",", Enumerable.Range(0, 25).Select(i => tiles.Where(t => t.x * 5 + t.y == i)
            .Select(t => $"{{\"x\":{t.x},\"y\":{t.y},\"effect\":\"{t.effect}\",\"charge\":{t.charge},\"colors\":[{t.colors}]}}")
            .DefaultIfEmpty("{\"effect\":\"\"}").First())) + "]}";
    }

    /// <summary>Starts the game as Run does, for a test that types its commands while it talks to the game.</summary>
    public static Process Start(string dataFolder = null, string httpOrigin = null, params string[] flags)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add("exec");
        start.ArgumentList.Add(typeof(GameProcess).Assembly.Location);
        if (flags.FirstOrDefault() != "probe")
        {
            start.ArgumentList.Add("host");
        }
        foreach (string flag in flags)
        {
            start.ArgumentList.Add(flag);
        }
        start.Environment["STANDIN_DATA_PATH"] = Path.Combine(RepoRoot, "Assets");
        start.Environment["STANDIN_PERSISTENT_DATA_PATH"] = dataFolder ?? NewDataFolder();
        start.Environment.Remove("STANDIN_HTTP_ORIGIN");
        if (httpOrigin != null)
        {
            start.Environment["STANDIN_HTTP_ORIGIN"] = httpOrigin;
        }
        return Process.Start(start);
    }

    static string FindRepoRoot()
    {
        string folder = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(folder, "Assets")))
        {
            folder = Path.GetDirectoryName(folder);
        }
        return folder;
    }
}
