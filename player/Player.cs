// The start: does Unity's part for the game on the stand-in engine. It loads the scene Main, runs frames
// and feeds the input typed on standard input, one command a line, printing the game's log as it goes
// and the screen on `show`. It adds nothing to the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Printed after any unrecognised command; it lists every command Execute accepts, with the
    /// arguments each reads, and tap's X and Y may be left out.
    /// </summary>
    const string Help = "commands: frames N | wait SECONDS | key NAME | click NAME | tap [X Y] | swipe X1 Y1 X2 Y2 | "
        + "type NAME TEXT | select NAME INDEX | slide NAME VALUE | show | quit";

    public static int Main(string[] args)
    {
        Environment.Exit(Run(Console.In)); // the run ends as Unity's does: with the game's own threads
        return 0;
    }

    /// <summary>Boots the game and runs the commands read from input until it ends or the game quits.</summary>
    public static int Run(TextReader input)
    {
        Engine.GameAssembly = typeof(WorldScript).Assembly;
        Engine.Boot("Main");
        // One frame runs before any command is read, so the first command meets the scene after
        // its first frame.
        Engine.Frame();
        Commands(input);
        return 0;
    }

    /// <summary>Runs the commands read from input in the booted game until it ends or the game quits.</summary>
    public static void Commands(TextReader input)
    {
        string line;
        // The quit check comes first, so no further line is read once Engine.QuitRequested is set;
        // end of input also ends the loop.
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # run nothing, so a command script can hold
            // comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // A failing command prints its message and the loop goes on with the next line, e.g.
            // an unknown object, an unparsable number, or a missing third word (words[2] then
            // throws IndexOutOfRangeException).
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("player: " + line + ": " + e.Message);
            }
        }
        // Flushed here so all that was printed is written before Run returns and Main exits the
        // process.
        Console.Out.Flush();
    }

    static void Execute(string line)
    {
        // At most three pieces: the command, its first argument and the rest of the line unsplit,
        // so "type Name hello world" gives the text "hello world".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Commands are matched ignoring case: "SHOW" runs show.
        string command = words[0].ToLowerInvariant();
        string arg = words.Length > 1 ? words[1] : null;
        // Commands that end with break get one Engine.Frame below so the game reacts to the input;
        // the ones that return run no extra frame (swipe runs its own three).
        switch (command)
        {
            case "frames":
                Engine.Frames(int.Parse(arg));
                return;
            case "wait":
                Engine.RunSeconds(Number(arg));
                return;
            case "key":
                // Key names are KeyCode member names matched ignoring case; an unknown name throws
                // and Commands reports it.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "click":
                // The name is all text after the first space, so unlike the other commands'
                // arguments it may contain spaces, as in "click Play Button".
                Click(line.Substring(line.IndexOf(' ') + 1).Trim());
                break;
            case "tap":
                // The mouse is pressed whether or not a point is given; only with X and Y does the
                // point go to Engine.ClickWorldPoint and the object it returns get printed by
                // path.
                Engine.MouseDown();
                if (arg != null)
                {
                    // Split again without a limit so X and Y are the second and third words: "tap
                    // 1.5 -2" gives (1.5, -2).
                    string[] xy = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject hit = Engine.ClickWorldPoint(new Vector2(Number(xy[1]), Number(xy[2])));
                    Console.WriteLine("player: tapped " + (hit != null ? Path(hit) : "nothing"));
                }
                break;
            case "swipe":
                string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Engine.Swipe(new Vector2(Number(p[1]), Number(p[2])), new Vector2(Number(p[3]), Number(p[4])));
                // Runs three frames itself and returns, so no further frame follows.
                Engine.Frames(3);
                return;
            case "type":
                // "type Name" with no text empties the field.
                Control<InputField>(arg).text = words.Length > 2 ? words[2] : "";
                break;
            case "select":
                Control<Dropdown>(arg).value = int.Parse(words[2]);
                break;
            case "slide":
                Control<ZeroToOneControl>(arg).value = Number(words[2]);
                break;
            case "show":
                Show();
                return;
            case "quit":
                Engine.Quit();
                return;
            default:
                Console.WriteLine("player: unknown command; " + Help);
                return;
        }
        // Reached only after key, click, tap, type, select and slide.
        Engine.Frame();
    }

    /// <summary>A button or toggle as the user clicks it, else a world object (OnMouseUpAsButton).</summary>
    static void Click(string name)
    {
        // Find throws when no active object matches, so target is never null here.
        GameObject target = Find(name);
        Button button = target.GetComponent<Button>();
        Toggle toggle = target.GetComponent<Toggle>();
        // An object with both a Button and a Toggle is handled as a button.
        if (button != null)
        {
            // An inactive or non-interactable button prints a message instead of firing its
            // onClick listeners.
            if (!button.IsActive() || !button.IsInteractable())
            {
                Console.WriteLine("player: " + name + " is not interactable");
                return;
            }
            button.onClick.Invoke();
        }
        else if (toggle != null)
        {
            // A toggle that cannot be used is left as it is with no message, unlike a button.
            if (toggle.IsActive() && toggle.IsInteractable())
            {
                toggle.isOn = !toggle.isOn;
            }
        }
        else
        {
            // Any other object, UI or world, is clicked through Engine.ClickObject.
            Engine.ClickObject(target);
        }
    }

    /// <summary>
    /// Finds the object as Find does and demands a component of type T on it; type, select and
    /// slide rely on the throw to report a wrong kind of control.
    /// </summary>
    static T Control<T>(string name) where T : Component
    {
        T control = Find(name).GetComponent<T>();
        if (control == null)
        {
            throw new InvalidOperationException(name + " has no " + typeof(T).Name);
        }
        return control;
    }

    /// <summary>The first active object whose name, or whose path's end ("Parent/Name"), matches.</summary>
    static GameObject Find(string name)
    {
        // The first match in Engine's order wins, so a name shared by two objects picks whichever
        // comes first; "Panel/Play" matches Canvas/Panel/Play through EndsWith("/Panel/Play"),
        // while a root object matches by its own name.
        GameObject found = Engine.AllObjects(false).FirstOrDefault(o => o.name == name || Path(o).EndsWith("/" + name));
        if (found == null)
        {
            throw new InvalidOperationException("no active object named " + name);
        }
        return found;
    }

    static string Path(GameObject o)
    {
        string path = o.name;
        // Walks up to the root, prefixing each parent's name: Play under Panel under Canvas gives
        // "Canvas/Panel/Play".
        for (Transform t = o.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    static float Number(string text)
    {
        // Invariant culture, so "0.5" reads as a half whatever the machine's locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Prints the active UI objects with their texts and values, and the world objects with their positions.</summary>
    static void Show()
    {
        Console.WriteLine("=== screen: frame " + Engine.FrameCount + ", state " + GameStateManager.currentState + " ===");
        foreach (GameObject o in Engine.AllObjects(false))
        {
            List<string> parts = new List<string>();
            Text text = o.GetComponent<Text>();
            InputField field = o.GetComponent<InputField>();
            Toggle toggle = o.GetComponent<Toggle>();
            Slider slider = o.GetComponent<Slider>();
            Dropdown dropdown = o.GetComponent<Dropdown>();
            if (o.GetComponent<Button>() != null)
            {
                Button button = o.GetComponent<Button>();
                // A button counts as locked when it is not interactable or its component is
                // disabled; unlike Click, the object's active state is not checked here.
                parts.Add(button.IsInteractable() && button.enabled ? "[button]" : "[button, locked]");
            }
            if (toggle != null)
            {
                parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]");
            }
            if (slider != null)
            {
                parts.Add("[slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]");
            }
            if (dropdown != null)
            {
                // The option's text is added only when the index lies within the options, so an
                // empty list prints only the index.
                parts.Add("[dropdown " + dropdown.value + (dropdown.options.Count > dropdown.value ? " " + dropdown.options[dropdown.value].text : "") + "]");
            }
            if (field != null)
            {
                parts.Add("[input \"" + field.text + "\"]");
            }
            // Only objects with a RectTransform get the image and animated tags, and an Animator
            // on a button gets none.
            bool isUi = o.transform is RectTransform;
            if (isUi && o.GetComponent<Image>() != null)
            {
                parts.Add("[image]");
            }
            if (isUi && o.GetComponent<Animator>() != null && o.GetComponent<Button>() == null)
            {
                parts.Add("[animated]");
            }
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                // Newlines print as \n so each object stays on one output line.
                parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            }
            // Objects with any tag or text print as ui; others print only with a Collider or
            // TextMesh, as world objects with their position to two decimals, and all the rest are
            // left out.
            if (parts.Count > 0)
            {
                Console.WriteLine("ui    " + Path(o) + " " + string.Join(" ", parts));
            }
            else if (o.GetComponent<Collider>() != null || o.GetComponent<TextMesh>() != null)
            {
                TextMesh mesh = o.GetComponent<TextMesh>();
                Vector3 at = o.transform.position;
                TetraScript tile = o.GetComponent<TetraScript>();
                // Tiles carrying TetraScript also show their colours run together and their charge
                // count.
                Console.WriteLine("world " + Path(o) + " (" + at.x.ToString("0.##", CultureInfo.InvariantCulture) + ", "
                    + at.y.ToString("0.##", CultureInfo.InvariantCulture) + ")" + (mesh != null ? " \"" + mesh.text + "\"" : "")
                    + (tile != null ? " colours " + string.Join("", tile.tetra.colors) + " charges " + tile.tetra.ChargeCount : ""));
            }
        }
        // Each active object is visited once and keeps only the sources on itself, not on its
        // children, so no source is listed twice.
        foreach (AudioSource source in Engine.AllObjects(false).SelectMany(o => o.GetComponentsInChildren<AudioSource>().Where(a => a.gameObject == o)))
        {
            if (source.isPlaying && source.clip != null)
            {
                Console.WriteLine("audio " + Path(source.gameObject) + " \"" + source.clip.name + "\" volume "
                    + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
            }
            // Printed even when nothing is playing, so an effect that has already ended still
            // shows.
            if (source.lastOneShotClip != null)
            {
                Console.WriteLine("audio " + Path(source.gameObject) + " last effect \"" + source.lastOneShotClip.name + "\"");
            }
        }
        Console.WriteLine("=== end ===");
    }
}
