/*
 * Wraps a SQLite database and Unity PlayerPrefs behind one object used to store and load level
 * grids, story text and player progress. The constructor copies the bundled database out of the
 * Android package into persistent storage and opens a read-write connection, which every grid and
 * text method then queries. Grid rows are found either by a save slot number or by star index; for
 * a star index, the rows of that star are sorted by order_in_star and a map index picks one of
 * them. Player data, fast-travel data and the first-startup flag live in PlayerPrefs, and
 * SavePlayerToDisc and SetFirstStartup call PlayerPrefs.Save to flush them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite4Unity3d;
using UnityEngine;
using System.IO;

public class GameDatabase
{

    /// <summary>
    /// The one connection opened by the constructor; every grid and text method reads or writes
    /// through it.
    /// </summary>
    SQLiteConnection _connection;

    /// <summary>
    /// Constructor for GameDatabase
    /// 
    /// What you gotta do is this:
    ///     1. Create a database file outside the project.   
    ///     2. Add it to the project root folder (there's a folder called StreamingAssets if you tried to make an initial non streaming database file)
    ///     3. Delete the folder or erase its contents entirely
    ///     4. Right click the database file and select -> Import Asset
    /// 
    /// Now database is in project/assets (not accesible) and Android can access it.
    /// </summary>
    /// <param name="DatabaseName"></param>
    public GameDatabase(string DatabaseName)
    {
        // The bundled database is copied to persistent storage only when no copy is there, so
        // anything written to the database file (including custom grid slots) survives a new
        // GameDatabase.
        string path = string.Format("{0}/{1}", Application.persistentDataPath, DatabaseName);
        Debug.Log("Persistent datapath: " + path);
        if (!File.Exists(path))
        {
            // On Android the bundled assets sit inside the package archive, so the file is read
            // through a jar URL with WWW rather than with File APIs.
            string URL = "jar:file://" + Application.dataPath + "!/assets/" + DatabaseName;
            var loadDb = new WWW(URL);
            // Spins until the read finishes, so the constructor blocks and loadDb.bytes is
            // complete before it is written out.
            while (!loadDb.isDone) { }
            Debug.Log("[Unity Android] Copying to persistent datapath.");
            File.WriteAllBytes(path, loadDb.bytes);

            Debug.Log("Database written");
        }

        // The Create flag means a new empty database file is made if nothing exists at the path.
        _connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        Debug.Log("Final PATH: " + path);
    }

    /// <summary>
    /// Insert-or-update keyed by slot. A new row with a null name is named "grid_" plus the slot,
    /// e.g. slot 3 becomes "grid_3"; an existing row keeps its stored name when name is null or
    /// empty.
    /// </summary>
    public void SaveGridToSlot(int slot, string json, string name = null)
    {
        var gridjson = _connection.Table<GridJSON>().FirstOrDefault(gj => gj.slot == slot);

        if (gridjson == null)
        {
            gridjson = new GridJSON
            {
                name = (name == null ? ("grid_" + slot) : name),
                grid_data = json,
                slot = slot
            };

            _connection.Insert(gridjson);
        }
        else
        {
            string tempName;

            if (string.IsNullOrEmpty(name))
            {
                // Reads the name already stored for this slot, so an update without a name does
                // not blank it.
                tempName = LoadNameFromSlot(slot);
            }
            else
            {
                tempName = name;
            }

            gridjson.name = tempName;
            gridjson.grid_data = json;
            _connection.Update(gridjson);
        }
    }

    /// <summary>
    /// Returns the grid_data of the first row the predicate accepts, or null when none does;
    /// LoadGridBySlot is built on it.
    /// </summary>
    private string LoadGridByDelegate(Func<GridJSON, bool> predicate)
    {
        var gridjson = _connection.Table<GridJSON>().FirstOrDefault(predicate);

        if (gridjson == null)
        {
            return null;
        }

        return gridjson.grid_data;
    }

    public string LoadGridBySlot(int slot)
    {
        return LoadGridByDelegate(gj => gj.slot == slot);
    }

    public string LoadGridByStarIndex(int starIndex, int mapIndex)
    {
        // A mapIndex past the end is clamped to the last map: with 3 rows for the star, mapIndex 5
        // returns the row at index 2.
        List<GridJSON> gridJSON = _connection.Table<GridJSON>().Where(row => row.star_index == starIndex).OrderBy(row => row.order_in_star).ToList();

        if (gridJSON.Count == 0)
        {
            return null;
        }

        if (mapIndex >= gridJSON.Count)
        {
            return gridJSON.Last().grid_data;
        }
        else
        {
            return gridJSON[mapIndex].grid_data;
        }
    }

    /// <summary>
    /// Uses the same selection and clamping as LoadGridByStarIndex but returns the whole row
    /// instead of only its grid_data.
    /// </summary>
    public GridJSON LoadGridJSONByStarIndex(int starIndex, int mapIndex)
    {
        List<GridJSON> gridJSON = _connection.Table<GridJSON>().Where(row => row.star_index == starIndex).OrderBy(row => row.order_in_star).ToList();

        if (gridJSON.Count == 0)
        {
            return null;
        }

        if (mapIndex >= gridJSON.Count)
        {
            return gridJSON.Last();
        }
        else
        {
            return gridJSON[mapIndex];
        }
    }

    public string LoadNameFromSlot(int slot)
    {
        var gridjson = _connection.Table<GridJSON>().FirstOrDefault(gj => gj.slot == slot);

        if (gridjson == null)
        {
            return null;
        }

        return gridjson.name;
    }

    /// <summary>
    /// Same clamping as the star loaders; a star with no rows yields 0 instead of null.
    /// </summary>
    public int LoadOptimumSwipeForMap(int starIndex, int mapIndex)
    {
        List<GridJSON> gridJSON = _connection.Table<GridJSON>().Where(row => row.star_index == starIndex).OrderBy(row => row.order_in_star).ToList();

        if (gridJSON.Count == 0)
        {
            return 0;
        }

        if (mapIndex >= gridJSON.Count)
        {
            return gridJSON.Last().maxSwipe;
        }

        return gridJSON[mapIndex].maxSwipe;
    }

    public void DeleteSlot(int slot)
    {
        // Looks the row up by slot so it can be deleted by its primary key id; an unused slot is a
        // no-op.
        var gridjson = _connection.Table<GridJSON>().FirstOrDefault(gj => gj.slot == slot);

        if (gridjson != null)
        {
            _connection.Delete<GridJSON>(gridjson.id);
        }
    }

    public bool GridSlotIsInUse(int slot)
    {
        return _connection.Table<GridJSON>().Any(gridjson => gridjson.slot == slot);
    }

    /// <summary>
    /// Checks PlayerPrefs rather than the SQLite file.
    /// </summary>
    public bool DatabaseContainsPlayerData()
    {
        if (PlayerPrefs.HasKey("playerdata"))
        {
            return true;
        }
        return false;
    }

    public string LoadPlayerDataJSONString()
    {
        if (PlayerPrefs.HasKey("playerdata"))
        {
            return PlayerPrefs.GetString("playerdata");
        }
        return null;
    }

    public bool DatabaseContainsFastTravels()
    {
        if (PlayerPrefs.HasKey("FastTravels"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns an empty string when nothing is saved, whereas LoadPlayerDataJSONString returns
    /// null.
    /// </summary>
    public string LoadFastTravelsJSONString()
    {
        if (PlayerPrefs.HasKey("FastTravels"))
        {
            return PlayerPrefs.GetString("FastTravels");
        }
        return string.Empty;
    }

    public void SaveFastTravelsJSONString(string data)
    {
        if (PlayerPrefs.HasKey("FastTravels"))
        {
            PlayerPrefs.DeleteKey("FastTravels");
        }

        PlayerPrefs.SetString("FastTravels", data);
        // Reads the key back right after writing it to log whether the save took.
        Debug.Log("Save completed: " + PlayerPrefs.HasKey("FastTravels") + "\nContaining data: " + PlayerPrefs.GetString("FastTravels"));
    }
    public void SavePlayerDataJSONString(string data)
    {
        PlayerPrefs.SetString("playerdata", data);
    }

    public void DeleteExistingPlayerData()
    {
        if (PlayerPrefs.HasKey("playerdata"))
        {
            PlayerPrefs.DeleteKey("playerdata");
        }
    }

    public void SavePlayerToDisc()
    {
        PlayerPrefs.Save();
    }

    public int MapCountInStar(int starIndex)
    {
        // The count matches the range of map indexes that LoadGridByStarIndex resolves without
        // clamping, 0 to count minus 1.
        return _connection.Table<GridJSON>().Count(row => row.star_index == starIndex);
    }

    public string LoadText(int starIndex, int starsCollected, bool scanResult)
    {
        var storyText = _connection.Table<StoryText>().FirstOrDefault(st => st.star == starIndex);

        if (storyText == null)
        {
            return "Could not load text";
        }

        // A scan request returns the scan text whatever starsCollected is.
        if (scanResult)
        {
            return storyText.scan_result;
        }

        string texts_1 = string.Empty;
        string texts_2 = string.Empty;
        string texts_3 = string.Empty;

        if (!scanResult)
        {
            // Builds one section per collected star, each after an {image_star:n} marker; e.g.
            // starsCollected 2 yields star 1's text then star 2's. An empty column shows "To be
            // continued..." instead, while a null column is not replaced and adds nothing.
            switch (starsCollected)
            {
                case 1:
                    {
                        texts_1 = storyText.text_star_1 != string.Empty ? storyText.text_star_1 : "To be continued...";
                        return "{image_star:1}\n\n" + texts_1;
                    }
                case 2:
                    {
                        texts_1 = storyText.text_star_1 != string.Empty ? storyText.text_star_1 : "To be continued...";
                        texts_2 = storyText.text_star_2 != string.Empty ? storyText.text_star_2 : "To be continued...";
                        return "{image_star:1}\n\n" + texts_1 + "\n\n{image_star:2}\n\n" + texts_2;
                    }
                case 3:
                    {
                        texts_1 = storyText.text_star_1 != string.Empty ? storyText.text_star_1 : "To be continued...";
                        texts_2 = storyText.text_star_2 != string.Empty ? storyText.text_star_2 : "To be continued...";
                        texts_3 = storyText.text_star_3 != string.Empty ? storyText.text_star_3 : "To be continued...";
                        return "{image_star:1}\n\n" + texts_1 + "\n\n{image_star:2}\n\n" + texts_2 + "\n\n{image_star:3}\n\n" + texts_3;
                    }
                // Any starsCollected outside 1 to 3, such as 0, falls through to the error text.
                default:
                    break;
            }
        }
        return "Could not load text";
    }

    public List<string> LoadGalaxyIntroText(int galaxyIndex)
    {
        var galaxyTexts = _connection.Table<GalaxyIntroText>().FirstOrDefault(st => st.galaxy == galaxyIndex);

        if (galaxyTexts == null)
            return null;

        // Always holds three entries in column order, text_1 to text_3, when a row exists.
        List<string> vals = new List<string>();

        vals.Add(galaxyTexts.text_1);
        vals.Add(galaxyTexts.text_2);
        vals.Add(galaxyTexts.text_3);

        return vals;
    }

    public void SetFirstStartup()
    {
        PlayerPrefs.SetInt("firstStartup", 1);
        PlayerPrefs.Save();
    }

    public bool IsFirstStartup()
    {
        // GetInt returns 0 for a missing key, so this stays true until SetFirstStartup stores 1.
        return PlayerPrefs.GetInt("firstStartup") != 1;
    }
}
