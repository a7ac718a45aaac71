/*
 * Loads a star's story text from the game database, splits it into paragraphs and turns each
 * paragraph into a UI Text object. StoryManager keeps the parsed list and reparses only when the
 * star or the before/after choice changes, or on a replay round. Star-click events call SetStar,
 * which marks the cached list stale. Parsing removes music and star-image directive lines, trims
 * plain paragraphs and records a star image identifier on the paragraph, which CreateStarComponent
 * uses to pick a prefab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ParagraphContent
{
    public string text = String.Empty;
    public GameObject paragraphObject;
    public int paragraphIndex;
    public string musicIdentifier;

    internal int starIdentifier;
    internal bool hasStarImage;

    public void SetVisible(bool visibility)
    {
        if (paragraphObject != null) paragraphObject.SetActive(visibility);
    }

    /// <summary>
    /// Builds a Text object under storyCollection using the paragraph's text; scan text is centred
    /// at size 30, other text is left aligned at size 26. Only the x and y of position are used,
    /// with z set to 0.
    /// </summary>
    public void CreateComponent(GameObject storyCollection, int index, bool IsScanText, Vector3 position = default(Vector3))
    {
        paragraphObject = new GameObject("StoryTextParagraph" + index);
        if (paragraphObject != null)
        {
            paragraphIndex = index;
            RectTransform rectTransform = paragraphObject.AddComponent<RectTransform>();
            rectTransform.pivot.Set(0.5f, 0.5f);
            paragraphObject.GetComponent<RectTransform>().position.Set(0, 0, 0);
            Text paragraphFields = paragraphObject.AddComponent<Text>();
            paragraphFields.font = Resources.Load<Font>("Graphics/Textures/Fonts/Tauri-Regular");
            paragraphFields.text = text;
            if (IsScanText)
            {
                paragraphFields.alignment = TextAnchor.MiddleCenter;
                paragraphFields.fontSize = 30;
            }
            else
            {
                paragraphFields.alignment = TextAnchor.MiddleLeft;
                paragraphFields.fontSize = 26;
            }
            paragraphObject.transform.SetParent(storyCollection.transform);
            paragraphObject.transform.localScale = new Vector3(1, 1, 1);
            paragraphObject.transform.localPosition = new Vector3(position.x, position.y, 0);
        }
    }

    /// <summary>
    /// Like CreateComponent with a fixed font and size, then instantiates the prefab named by the
    /// constant plus starCollectIndex, for example index 2 appends 2 to that name. The prefab is
    /// anchored across the bottom edge of the paragraph and moved 30 units below it.
    /// </summary>
    public void CreateStarComponent(GameObject storyCollection,int starCollectIndex, int index, Vector3 position = default(Vector3))
    {
        paragraphObject = new GameObject("StoryTextParagraph" + index);
        if (paragraphObject != null)
        {
            paragraphIndex = index;

            RectTransform rectTransform = paragraphObject.AddComponent<RectTransform>();
            rectTransform.pivot.Set(0.5f, 0.5f);
            paragraphObject.GetComponent<RectTransform>().position.Set(0, 0, 0);
            Text paragraphFields = paragraphObject.AddComponent<Text>();
            paragraphFields.font = Resources.Load<Font>("Graphics/Textures/calibril");
            paragraphFields.fontSize = 34;
            paragraphFields.text = text;
            paragraphFields.alignment = TextAnchor.MiddleLeft;

            paragraphObject.transform.SetParent(storyCollection.transform);
            paragraphObject.transform.localScale = new Vector3(1, 1, 1);
            paragraphObject.transform.localPosition = new Vector3(position.x, position.y, 0);

            GameObject starCollectionPrefab = Resources.Load(GameConstants.STORY_STAR_COLLECTION_PREFAB + starCollectIndex) as GameObject;
            GameObject storyStarCollection = GameObject.Instantiate(starCollectionPrefab);

            RectTransform starCollectionRect = storyStarCollection.GetComponent<RectTransform>();

            starCollectionRect.SetParent(paragraphObject.GetComponent<RectTransform>());
            starCollectionRect.anchorMin = Vector2.zero;
            starCollectionRect.anchorMax = new Vector2(1, 0);
            starCollectionRect.offsetMax = Vector2.zero;
            starCollectionRect.offsetMin = Vector2.zero;
            starCollectionRect.localPosition = new Vector3(0, -30, 0);
            starCollectionRect.localScale = Vector3.one;
        }
    }
}

public class StoryManager {
    /// <summary>
    /// Storage for the star index, compared by SetStar to decide whether the cached paragraphs are
    /// stale.
    /// </summary>
    private int starIndex;
    private int pageNumber;
    /// <summary>
    /// Starts true, so scan text is loaded unless SetBeforeAfter sets it false.
    /// </summary>
    private bool scanText = true;
    private int totalPageAmount;
    public bool storyLoaded = false;
    //the "storycollection" doesn't actually have to do with all the story nodes.
    //It is only used to refer to a set of story "paragraphs" to display stories.  This should have been
    //better named "storydisplaycollection"
    List<ParagraphContent> paragraphContents = new List<ParagraphContent>();
    private string _currentMusicId = null;
    private string finalText;
    /// <summary>
    /// Set true by ParseDatabaseString and cleared once the first kept paragraph gets its leading
    /// newlines.
    /// </summary>
    private bool firstParagraph;
    /// <summary>
    /// Shared across paragraphs; ProcessSingleParagraphDatabaseString sets it from the lines of
    /// each paragraph before deciding how to format it.
    /// </summary>
    private bool IsStarParagraph = false;

    /// <summary>
    /// Fetch all the fields relating to the ParagraphContents object. Rebuild the text
    /// hierarchy on the canvas if we're not done loading.
    /// </summary>
    public List<ParagraphContent> GetParagraphContents()
    {
        // Reduces to not loaded or replay round, so a replay round reparses on every call.
        if (!storyLoaded || (storyLoaded && WorldScript.instance.playerData.IsReplayRound()))
        {
            BuildCurrentParagraphContents();
            storyLoaded = true;
        }
        return paragraphContents;
    }

    public StoryManager()
    {
        // Every StoryManager created subscribes once; the handler only forwards the star index to
        // SetStar.
        GameEvents.StarClicked += HandleStarClicked;
    }

    public void SetStar(int starIndex)
    {
        if (starIndex != this.starIndex)
        {
            this.storyLoaded = false;
        }
        this.starIndex = starIndex;
    }

    public void SetBeforeAfter(bool scanResult)
    {
        if (scanResult != scanText)
        {
            this.storyLoaded = false;
        }
        scanText = scanResult;
    }


    /// <summary>
    /// Load story text from database.
    /// </summary>
    private void BuildCurrentParagraphContents()
    {
        paragraphContents = new List<ParagraphContent>();
        // The text chosen depends on the star, the lowest stars-collected value the player has for
        // it, and whether scan text is wanted.
        int lowestStarsCollectedForStar = WorldScript.instance.playerData.GetLowestStarsCollectedFromStar(this.starIndex);
        string content = WorldScript.instance.gameDatabase.LoadText(this.starIndex, lowestStarsCollectedForStar, this.scanText);
        _currentMusicId = null;
        ParseDatabaseString(content);
    }

    /// <summary>
    /// Takes the text after the first colon, drops trailing braces and trims it: "{image_star: 3}"
    /// gives " 3}", then " 3", then "3", so 3. Int32.Parse throws FormatException on a non-number,
    /// and a directive with no colon throws IndexOutOfRangeException.
    /// </summary>
    private int ExtractIdentifier(string directive)
    {
        string[] colonSplit = directive.Split(':');
        string identifierString = colonSplit[1];
        identifierString = identifierString.TrimEnd('}');
        identifierString = identifierString.Trim();
        return Int32.Parse(identifierString);
    }

    private bool ProcessSingleParagraphDatabaseString(String content, ParagraphContent paragraphContent)
    {
        // Returns false when the paragraph has nothing to show, so the caller reuses the same
        // ParagraphContent for the next one.
        List<String> strings = content.Split(new string[] { "\n" }, StringSplitOptions.None).ToList();
        // get the identifiers out first
        foreach (string contentString in strings)
        {
            if (contentString.Contains("{image_star"))
            {
                int starIdentifier = ExtractIdentifier(contentString);
                paragraphContent.hasStarImage = true;
                IsStarParagraph = true;
                paragraphContent.starIdentifier = starIdentifier;
            }
            else if (!paragraphContent.hasStarImage)
            {
                // Lines after a star image directive keep the paragraph a star paragraph.
                paragraphContent.hasStarImage = false;
                IsStarParagraph = false;
            }
        }
        // remove the things we don't want to draw as text
        strings.RemoveAll(s => s.Contains("{music"));
        // Directive lines are dropped before the empty check, so a paragraph holding only a music
        // line leaves no lines and returns false.
        strings.RemoveAll(s => s.Contains("{image_star"));

        //don't mess with paragraphs that have star images currently.
        if (!IsStarParagraph)
        {
            //clean up the leading and trailing whitespace within paragraphs
            List<string> cleanedParagraph = new List<string>();
            foreach (string paragraphLine in strings)
            {
                cleanedParagraph.Add(paragraphLine.Trim());
            }
            strings = cleanedParagraph;

            // remove leading and trailing empty strings
            int lineToStartParagraph = strings.FindIndex(s => s != String.Empty);

            if (lineToStartParagraph > 0)
            {
                strings.RemoveRange(0, lineToStartParagraph);
            }
            // Found after the leading lines are gone, so it indexes the shortened list.
            int lastNonEmptyString = strings.FindLastIndex(s => s != String.Empty);
            if ((lastNonEmptyString != -1) && (lastNonEmptyString < strings.Count - 1))
            {
                // the next line to remove is the one after the last non-empty line
                strings.RemoveRange(lastNonEmptyString + 1, strings.Count - 1 - lastNonEmptyString);
            }
            if (strings.Count == 0)
            {
                // we have no text to put here -- bail
                return false;
            }

            string finalString = string.Empty;
            foreach (string line in strings)
            {
                // keep just two newlines at the start of the story, to have better visual flow
                if (firstParagraph)
                {
                    // Lines are matched by content against the first line, so only the first
                    // paragraph gets the leading newline.
                    if (line.Equals(strings[0]))
                    {
                        finalString = finalString + "\n" + line + "\n";
                        firstParagraph = false;
                    }
                }
                else
                {
                    finalString = finalString + line + "\n";
                }
            }

            paragraphContent.text = finalString;
        }
        else if (firstParagraph)
        {
            paragraphContent.text = "\n\n";
            firstParagraph = false;
        }
        else
        {
            paragraphContent.text = "\n";
        }
        return true;
    }

    void ParseDatabaseString(string databaseString)
    {
        // Paragraphs are separated by a blank line in any of three line-ending styles;
        // RemoveEmptyEntries skips empty pieces between repeated separators.
        string[] paragraphs = databaseString.Split(new string[] { "\n\n", "\r\r", "\r\n\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        ParagraphContent paragraphContent = new ParagraphContent();
        // Reset on each parse, so every story starts with the extra leading newlines.
        firstParagraph = true;

        foreach (string paragraph in paragraphs)
        {
            if (ProcessSingleParagraphDatabaseString(paragraph, paragraphContent))
            {
                paragraphContents.Add(paragraphContent);
                // A fresh object is made only after one is kept, so a rejected paragraph's object
                // is filled again by the next paragraph.
                paragraphContent = new ParagraphContent();
            }
        }
    }

    void HandleStarClicked(int starIndex, string name)
    {
        SetStar(starIndex);
    }


}
