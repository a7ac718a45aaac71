using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Class to hold data for solved maps. Solved maps are saved in a list that
/// consists of StarSolvedMaps objects.
/// </summary>
[Serializable]
public class StarSolvedMaps
{
    public int starIndex;
    public int solvedMaps;

    public override string ToString()
    {
        return "index " + starIndex + ", solvedMaps " + solvedMaps;
    }

}

[Serializable]
public class FastTravels
{
    public int ftOneStar;
    public int ftTwoStar;
    public bool complimentaryUsed;

    public override string ToString()
    {
        return "ftOneStar " + ftOneStar + ", ftTwoStar " + ftTwoStar + ", complimentaryUsed " + complimentaryUsed;
    }
}

/// <summary>
/// Containts various data of the current player.
/// Some informaton, such as player's saved choice failures, are begin kept
/// in the database instead since they require complicated
/// and dynamic information (e.g., when they need to query for
/// number of saved failures per given map etc.)
/// 
/// Public variables are meant to be serialized using JSON.
/// </summary>
[Serializable]
public class PlayerData
{
    /// <summary>
    /// All variables are serialized, except non-serialized ones, due to removing new category from PlayerData and adding backend support. Fast travel related data is separate from playerdata.
    /// Current map in star resets when quiting the game so no need to save it.
    /// </summary>
    [NonSerialized]
    public int currentMapInStar;

    [NonSerialized]
    public int currentMapID;

    /// <summary>
    /// WasGameWon resets when quiting the game so no need to save it.
    /// </summary>
    [NonSerialized]
    public bool gameWasWon;

    public string guid; // we'll set in C# to a Guid.NewGuid()

    public float musicVolume = 1f;

    public float effectsVolume = 1f;

    public bool phoneVibration = GameConstants.IS_VIBRATION_ENABLED;

    public bool adventureStarted;

    public int currentGalaxy;

    public int currentStarIndex = 1;

    public int tutorialToShow;
    
    /// <summary>
    /// Fast traels are saved to own file
    /// </summary>
    [NonSerialized]
    public FastTravels fastTravels;

    public bool HAS_SIGNUP_SHOWN;

    // When player marks game as completed this will set to true and never open again
    public bool FinalFeedbackGiven;

    public bool noFurtherStoryShown;

    public ConnectorThemes currentConnectorTheme;

    public List<StarSolvedMaps> solvedMaps = new List<StarSolvedMaps>();

    public List<StarsFromMap> starsFromMap = new List<StarsFromMap>();

    /// <summary>
    /// List to track player feedback from map IDs
    /// </summary>
    public List<int> feedbackGivenByMapID = new List<int>();

    /// <summary>
    /// List to track player seen tutorials. Only used on load game since game is in menutogle mode, card rules and galaxymaps in boot loop.
    /// </summary>
    public List<int> seenTutorials = new List<int>();

    /// <summary>
    /// List to track galaxies player has gotten access to. Index[0] will always be rookie galaxy (star 0)
    /// </summary>
    public List<int> galaxiesOwned = new List<int>();

    /// <summary>
    /// Bool to track if game is in replay mode or not
    /// </summary>
    [NonSerialized]
    private bool replayMaps = false;

    /// <summary>
    /// Index of star maps being replayed
    /// </summary>
    [NonSerialized]
    public int replayedAtMap;

    /// <summary>
    /// Count for maps swiped. No need to save, resets when starting new game.
    /// </summary>
    [NonSerialized]
    private int currentMapSwipeCount;

    /// <summary>
    /// bool to track if game is paused or not
    /// </summary>
    [NonSerialized]
    private bool gamePaused = false;

    /// <summary>
    /// Registers event handlers required by the PlayerData.
    /// Should be called in the beginning of the game when PlayerData is being initialized.
    /// </summary>
    public void RegisterHandlers()
    {
        GameEvents.StarClicked += HandleStarClicked;
        GameEvents.GameEnded += HandleGameEnded;
        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.TutorialSeen += HandleTutorialSeen;
        GameEvents.GridCreated += HandleGridCreated;
        GameEvents.GameSettingsChanged += HandleGameSettingsChanged;
        GameEvents.GameWasLaunched += HandleGameWasLaunched;
        GameEvents.MapRequested += HandleMapRequested;
        GameEvents.GalaxyChangeApproved += HandleGalaxyChangeApproved;
        GameEvents.CurrentStarChangeRequested += HandleCurrentStarChangeRequested;
        
        GameEvents.StarsCollectedFromMap += HandleStarsCollectedFromMap;
        
        GameEvents.ConsumableProductPuchased += HandleConsumablePurchase;
        GameEvents.PurchasedProductsCollected += HandlePurchasedProductsCollected;
        GameEvents.ConsumeFastTravel += HandleConsumeFastTravel;

        GameEvents.GamePaused += HandleGamePaused;

        GameEvents.RequestTutorialRecap += HandleTutorialRecapRequest;

        GameEvents.MapSwipeCount += HandleMapSwipeCount;
    }

    /// <summary>
    /// Deregisters event handlers required by the PlayerData.
    /// Should be called once the MasterLevelsController is going to be destroyed.
    /// </summary>
    public void DeregisterHandlers()
    {
        GameEvents.StarClicked -= HandleStarClicked;
        GameEvents.GameEnded -= HandleGameEnded;
        GameEvents.EnteredGameState -= HandleEnteredGameState;
        GameEvents.TutorialSeen -= HandleTutorialSeen;
        GameEvents.GridCreated -= HandleGridCreated;
        GameEvents.GameSettingsChanged -= HandleGameSettingsChanged;
        GameEvents.GameWasLaunched -= HandleGameWasLaunched;
        GameEvents.MapRequested -= HandleMapRequested;
        GameEvents.GalaxyChangeApproved -= HandleGalaxyChangeApproved;
        GameEvents.CurrentStarChangeRequested -= HandleCurrentStarChangeRequested;

        GameEvents.StarsCollectedFromMap -= HandleStarsCollectedFromMap;

        GameEvents.ConsumableProductPuchased -= HandleConsumablePurchase;
        GameEvents.PurchasedProductsCollected -= HandlePurchasedProductsCollected;
        GameEvents.ConsumeFastTravel -= HandleConsumeFastTravel;

        GameEvents.GamePaused -= HandleGamePaused;

        GameEvents.RequestTutorialRecap -= HandleTutorialRecapRequest;

        GameEvents.MapSwipeCount -= HandleMapSwipeCount;
    }

    #region Game Settings

    public GameSettings ConstructGameSettingsObject()
    {
        GameSettings newSettings = new GameSettings();
        newSettings.musicVolume = this.musicVolume;
        newSettings.effectsvolume = this.effectsVolume;
        return newSettings;
    }
    #endregion

    public void MarkAllStarsAsSolved(PlayerData playerData)
    {
        // Temp list for creating 117 starsolvedmaps. No other way to loop through the list and create all dynamically
        List<StarSolvedMaps> allStarsSolved = new List<StarSolvedMaps>();
        List<StarsFromMap> allStarsCollectedFromMaps = new List<StarsFromMap>();
        List<int> allTutorialsSeen = new List<int>();

        foreach (int galaxy in galaxiesOwned)
        {
            if (galaxy > 0)
                break;

            if (StarUtils.AllStarsInGalaxy(galaxy) != null)
            {
                foreach (GameObject go in StarUtils.AllStarsInGalaxy(galaxy))
                {
                    StarScript starScript = go.GetComponent<StarScript>();

                    int index = starScript.index;

                    // Break from loop if restrict planet is on and current index goes above restrict planet index.
                    if (GameConstants.RESTRICT_PLANETS && index > 112)
                    {
                        break;
                    }

                    allStarsSolved.Add(new StarSolvedMaps
                    {
                        starIndex = index,
                        solvedMaps = WorldScript.instance.gameDatabase.MapCountInStar(index)
                    });

                    for (int i = 0; i < WorldScript.instance.gameDatabase.MapCountInStar(index); i++)
                    {
                        allStarsCollectedFromMaps.Add(new StarsFromMap
                        {
                            starIndex = index,
                            mapIndex = i,
                            starsCollected = 3
                        });
                    }
                }
            }
        }

        // Loop through tutorial dictionary and create a list of tutorial ids to set as solved.
        if (allTutorialsSeen.Count == 0)
        {
            foreach (KeyValuePair<int, MapPointer> tutorialPointer in GameConstants.STAR_TUTORIAL_DICTIONARY)
            {
                if (tutorialPointer.Value.starIndex < 110)
                    allTutorialsSeen.Add(tutorialPointer.Key);
            }
        }

        playerData.solvedMaps = allStarsSolved;
        playerData.starsFromMap = allStarsCollectedFromMaps;
        playerData.seenTutorials = allTutorialsSeen;
    }

    #region Play Status Methods

    public bool IsGamePaused()
    {
        return this.gamePaused;
    }

    /// <summary>
    /// Changes to new given galaxy index
    /// Used when galaxy jumps are used to travel to new galaxy
    /// </summary>
    /// <param name="newGalaxyIndex"></param>
    /// <param name="isGalaxyJump"></param>
    public void SetNewGalaxy(int newGalaxyIndex, bool isGalaxyJump = true)
    {
        int oldIndex = this.currentGalaxy;
        this.currentGalaxy = newGalaxyIndex;

        if (isGalaxyJump)
        {
            GameEvents.SignalGalaxyChanged(oldIndex, newGalaxyIndex);
        }
    }

    /// <summary>
    /// Adds new galaxy to player if the player doesn't yet own it.
    /// This is called from HandlePurchaseProductsCollected
    /// </summary>
    public void AddGalaxyToPlayer(int galaxyIndex)
    {
        this.galaxiesOwned.AddIfMissing(galaxyIndex);
    }

    /// <summary>
    /// Goes through every world in the given galaxy and returns false if any one of them is not solved.
    /// </summary>
    /// <param name="galaxyIndex"></param>
    /// <returns></returns>
    private bool IsGalaxySolved(int galaxyIndex)
    {
        foreach (GameObject star in StarUtils.AllStarsInGalaxy(galaxyIndex))
        {
            if(GameConstants.DEADEND_PLANETS.Contains(star.GetComponent<StarScript>().index))
            {
                // Deadend planets are ignored.
                continue;
            }
            if (!IsStarSolved(star.GetComponent<StarScript>().index))
            {
                return false;
            }
        }

        return true;
    }

    private bool IsGalaxyAvailable(int galaxy)
    {
        return (StarUtils.AllStarsInGalaxy(galaxy) != null);
    }

    /// <summary>
    /// Return a boolean based on whether or not the player has unlocked the galaxy at the given index.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsGalaxyOwned(int index)
    {
        return (galaxiesOwned.Contains(index));
    }

    /// <summary>
    /// Solved stars as list of integers
    /// </summary>
    /// <returns></returns>
    public List<int> SolvedStars()
    {
        List<int> solvedStars = new List<int>();

        // Go through all star indices from 1 to number of worlds; meaning the player has solved all maps on star
        foreach (StarSolvedMaps starMap in solvedMaps)
        {
            int star = starMap.starIndex;

            if (IsStarSolved(star))
            {
                solvedStars.Add(star);
            }
        }

        return solvedStars;
    }

    public bool IsCurrentStarSolved()
    {
        return this.IsStarSolved(this.currentStarIndex);
    }

    /// <summary>
    /// Return bool if star is solved. Meaning all maps of star are solved.
    /// </summary>
    /// <returns></returns>
    public bool IsStarSolved(int star)
    {
        int mapCount = WorldScript.instance.gameDatabase.MapCountInStar(star);
        int maps = this.SolvedMapCountAtStar(star);

        return (maps >= mapCount);
    }

    /// <summary>
    /// Resets given galaxies maps to unsolved, at this point serialized and random maps from last maps.
    /// </summary>
    public void ResetCurrentStar()
    {
        if(this.SolvedStars().Contains(this.currentStarIndex))
        {
            // This resets maps that have been solved to be unsolved. This also makes star appear locked in galaxy. Star still available
            foreach (StarSolvedMaps item in solvedMaps)
            {
                if (item.starIndex == currentStarIndex)
                {
                    item.solvedMaps = 0;
                }
                SaveToDatabase();
            }

            GameEvents.SignalPortalOpen(false);
        }
        else if (this.solvedMaps.Find(maps => maps.starIndex == this.currentStarIndex) == null)
        {
            // If star is not in solved list, add it. Player maightnot have saved the star first time visiting or isn't a dead end starship
            this.solvedMaps.Add(new StarSolvedMaps { starIndex = this.currentStarIndex });
        }
    }

    /// <summary>
    /// Method which returns the amount of solved maps in star sent, which is the index of its first unsolved map.
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public int FirstUnsolvedMapAtStar(int star)
    {
        int mapCount = WorldScript.instance.gameDatabase.MapCountInStar(star);
        int maps = this.SolvedMapCountAtStar(star);

        if (maps > mapCount)
            return maps;

        return maps;
    }

    /// <summary>
    /// Method to pass if map is correct and win condition is true.
    /// From there we mark star map as solved and step count to next index.
    /// </summary>
    public void MarkAsSolved()
    {
        int star = this.currentStarIndex;

        StarSolvedMaps starSolvedMaps = this.solvedMaps.Find(maps => maps.starIndex == star);
        if (starSolvedMaps == null)
        {
            starSolvedMaps = new StarSolvedMaps { starIndex = star };
            this.solvedMaps.Add(starSolvedMaps);
        }

        int mapCount = WorldScript.instance.gameDatabase.MapCountInStar(star);

        MathUtils.BoundedAdd(ref starSolvedMaps.solvedMaps, 1, 0, mapCount);
    }

    /// <summary>
    /// Returns amount of solved maps at given star
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public int SolvedMapCountAtStar(int star)
    {
        StarSolvedMaps starSolvedMaps = solvedMaps.Find(maps => maps.starIndex == star);

        return starSolvedMaps != null ? starSolvedMaps.solvedMaps : 0;
    }

    public bool IsSolved(int star, int map)
    {
        StarSolvedMaps starSolvedMaps = solvedMaps.Find(maps => maps.starIndex == star);
        if (starSolvedMaps == null)
        {
            return false;
        }
        return starSolvedMaps.solvedMaps >= map;
    }

    /// <summary>
    /// Sets if game is in replay state. if (false) starmap is iterated through.
    /// </summary>
    /// <param name="replay"></param>
    public void SetReplayMaps(bool replay)
    {
        replayMaps = replay;
    }

    /// <summary>
    /// Bool to track if game is in replay round or not
    /// </summary>
    /// <returns></returns>
    public bool IsReplayRound()
    {
        return replayMaps;
    }

    public bool IsLastSolvedMapInStar()
    {
        int mapCount = WorldScript.instance.gameDatabase.MapCountInStar(this.currentStarIndex);
        return this.currentMapInStar == mapCount - 1;
    }

    public bool IsFeedbackGivenFromCurrentMap()
    {
        return this.feedbackGivenByMapID.Contains(this.currentMapID);
    }
    #endregion

    #region Player Controll Methods

    /// <summary>
    /// Sets current map in star.
    /// </summary>
    /// <param name="map"></param>
    public void SetCurrentMapInStar(int map)
    {
        this.currentMapInStar = map;
    }

    public bool AreAllMapsSolvedInGame()
    {
        return IsStarSolved(117);
    }

    /// <summary>
    /// Returns swipe count
    /// </summary>
    /// <returns></returns>
    public int GetSwipeCount()
    {
        return this.currentMapSwipeCount;
    }

    /// <summary>
    /// Method to return lowest amount of stars collected from maps from given star
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    public int GetLowestStarsCollectedFromStar(int star)
    {
        int lowestValue = 0;
        foreach (StarsFromMap item in starsFromMap)
        {
            if (item.starIndex == star)
            {
                int starCount = item.starsCollected;

                if (lowestValue != 0)
                {
                    if (starCount < lowestValue)
                    {
                        lowestValue = starCount;
                    }
                }
                else
                {
                    lowestValue = starCount;
                }
            }
        }

        return lowestValue;
    }

    /// <summary>
    /// Return the star amount of given map in asked star.
    /// </summary>
    /// <param name="star"></param>
    /// <param name="map"></param>
    /// <returns></returns>
    public int GetStarsCollectedFromMap(int star, int map)
    {
        foreach (StarsFromMap item in starsFromMap)
        {
            if (item.starIndex == star && item.mapIndex == map)
            {
                //returns stars value based on map
                return item.starsCollected;
            }
        }

        return 0;
    }

    /// <summary>
    /// Sets amount of stars collected from given star and map index
    /// </summary>
    /// <param name="star"></param>
    /// <param name="map"></param>
    /// <param name="amount"></param>
    public void SetStarsCollectedFromMap(int star, int map, int amount)
    {
        starsFromMap.Add(new StarsFromMap { starIndex = star, mapIndex = map, starsCollected = amount });
        this.SaveToDatabase();
    }

    /// <summary>
    /// Return amount of total stars collected base don star and map values
    /// </summary>
    /// <returns></returns>
    public int GetTotalStarsCollected()
    {
        int totalStarsCollected = 0;
        foreach (StarsFromMap item in starsFromMap)
        {
            totalStarsCollected += item.starsCollected;
        }

        return totalStarsCollected;
    }

    /// <summary>
    /// Returns bool if current starindex and mapindex contain a star value
    /// </summary>
    /// <param name="star"></param>
    /// <param name="map"></param>
    /// <returns></returns>
    public bool CheckStarsCollectedFromMap(int star, int map)
    {
        foreach (StarsFromMap item in starsFromMap)
        {
            if (item.starIndex == star && item.mapIndex == map)
            {
                //returns false if there is no values on given star and map index
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Replaces value for stars collected from star and map
    /// </summary>
    /// <param name="star"></param>
    /// <param name="map"></param>
    /// <param name="newValue"></param>
    public void ReplaceCollectedStarsForMap(int star, int map, int newValue)
    {
        int indexToChange = 0;
        bool removeValue = false;
        for (int i = 0; i < starsFromMap.Count; i++)
        {
            if (starsFromMap[i].starIndex == star)
            {
                if (starsFromMap[i].mapIndex == map)
                {
                    indexToChange = i;
                    removeValue = true;
                }
            }
        }

        if (removeValue)
        {
            starsFromMap.RemoveAt(indexToChange);
            //reinstert values to update 
            starsFromMap.Insert(indexToChange, new StarsFromMap() { starIndex = star, mapIndex = map, starsCollected = newValue });
        }

        this.SaveToDatabase();
    }

    #endregion

    #region Fast Travel Methods

    /// <summary>
    /// Adds amount of fast travels
    /// </summary>
    /// <param name="id"></param>
    /// <param name="value"></param>
    public void AddFastTravelsBought(string id, int value)
    {
        Debug.Log("Fast travel id: " + id + " amount: " + value);

        this.LoadFastTravels();
        // Since we will remove product unlock after consuming purchase product, we need to revamp the system to incorporate adding fast travel to the player.
        if (id.Contains("1_star"))
        {
            Debug.Log("adding ftOneStar");
            this.fastTravels.ftOneStar += value;
        }
        else if (id.Contains("2_star"))
        {
            Debug.Log("adding ftTwoStar");
            this.fastTravels.ftTwoStar += value;
        }

        Debug.Log("Current fast travels: " + this.fastTravels);
        // Save fast travels on change to playerprefs
        this.SaveFastTravelsToDatabase();
    }

    public bool CheckByPassTickets()
    {
        return fastTravels.ftOneStar > 0 || fastTravels.ftTwoStar > 0;
    }

    public int GetOneStarFT()
    {
        return fastTravels.ftOneStar;
    }

    public int GetTwoStarFT()
    {
        return fastTravels.ftTwoStar;
    }

    public void DecreaseFromStarFTValue(int starFT)
    {
        Debug.Log("Fast travels before extract: " + this.fastTravels);

        if (starFT.Equals(1))
        {
            Debug.Log("one star fast travel");
            if (fastTravels.ftOneStar > 0)
            {
                fastTravels.ftOneStar = fastTravels.ftOneStar - 1;
            }
        }
        else if (starFT.Equals(2))
        {
            Debug.Log("two star fast travel");
            if (fastTravels.ftTwoStar > 0)
            {
                fastTravels.ftTwoStar = fastTravels.ftTwoStar - 1;
            }
        }

        Debug.Log("Fast travels after extract: " + this.fastTravels);
        // Save fast travels on change to playerprefs
        this.SaveFastTravelsToDatabase();
    }

    #endregion
    public int TutorialToShow()
    {
        foreach (KeyValuePair<int, MapPointer> tutorial in GameConstants.STAR_TUTORIAL_DICTIONARY)
        {
            MapPointer pointer = tutorial.Value;

            if(pointer.starIndex == this.currentStarIndex)
            {
                if(pointer.mapIndex == this.currentMapInStar + 1)
                {
                    this.tutorialToShow = tutorial.Key;
                    return tutorial.Key;
                }
            }
        }

        this.tutorialToShow = 0;
        return 0;
    }

    #region Event Handlers

    private void HandleStarClicked(int index, string name)
    {
        // Index of 199 is a null star, clicking it won't change the star, it will only close the panel.
        if (index != 199)
        {
            int previousStarIndex = this.currentStarIndex;
            this.currentStarIndex = index;
            this.SaveToDatabase();

            GameEvents.SignalStarClickHandled(previousStarIndex, this.currentStarIndex, false);
        }
    }

    private void HandleGameEnded(GameOverStatus gameOverStatus, bool isLevelSkipped)
    {
        this.gameWasWon = (gameOverStatus == GameOverStatus.GAME_WIN);

        if (this.gameWasWon && GameConstants.IS_VIBRATION_ENABLED)
        {
            Handheld.Vibrate();
        }

        if (this.gameWasWon && GameStateManager.InAdventureMode)
        {
            if (!IsReplayRound())
                this.MarkAsSolved();
        }
        if (this.IsCurrentStarSolved())
        {
            GameEvents.SignalStarWasSolved(WorldScript.instance.playerData.currentStarIndex);
        }

        this.SaveToDatabase();
    }

    /// <summary>
    /// Handler to save playerdata when game state changes to galaxy map. Fast travels is also saved here, since we can't use same flag for saving players purchases ID
    /// </summary>
    /// <param name="oldState"></param>
    /// <param name="newState"></param>
    private void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (newState == GameState.GALAXY_MAP)
        {
            this.SaveToDatabase();

            if(oldState != GameState.MENU_MAIN)
            {
                // Save fast travels to db
                this.SaveFastTravelsToDatabase();
            }
        }
    }

    private void HandleTutorialSeen(int tutorialIndex)
    {
        // Exclude star 1 tutorials as we do not want to show them after star1 has been solved
        if(tutorialIndex > 6)
        {
            // save if not seen
            this.seenTutorials.AddIfMissing(tutorialIndex);
        }

        this.SaveToDatabase();
    }

    private void HandleGameWasLaunched()
    {
        this.LoadFromDatabase();

        // Load fast travels into the live playerData, which LoadFromDatabase may have replaced
        WorldScript.instance.playerData.LoadFastTravels();
    }

    private void HandleGamePaused(bool status)
    {
        this.gamePaused = status;
    }

    private void HandleGameSettingsChanged(GameSettings settings)
    {
        this.musicVolume = settings.musicVolume;
        this.effectsVolume = settings.effectsvolume;
        GameConstants.IS_VIBRATION_ENABLED = settings.VibrationOn;
        this.phoneVibration = settings.VibrationOn;

        SaveToDatabase();
    }

    private void HandleGridCreated(int star, int map, int mapID)
    {
        this.currentMapID = mapID;
    }

    private void HandleMapRequested(int map)
    {
        SetCurrentMapInStar(map);
        this.replayedAtMap = map;
    }

    private void HandleGalaxyChangeApproved(int newGalaxyIndex)
    {
        this.SetNewGalaxy(newGalaxyIndex);
    }

    private void HandleCurrentStarChangeRequested(int starIndex)
    {
        this.currentStarIndex = starIndex;
    }

    /// <summary>
    /// Handler for product purchase
    /// </summary>
    /// <param name="product"></param>
    /// <param name="fastTravel"></param>
    private void HandleConsumablePurchase(UnityEngine.Purchasing.Product product, bool fastTravel)
    {
        Debug.Log("Unlocking Consumable product: " + product.definition.id + " hasReceipt: " + product.hasReceipt + " type: " + product.definition.type);

        // First check if it's a fast travel product
        if (fastTravel)
        {
            Debug.Log("Contains fast travels");
            if (product.definition.id.Contains("1_pack"))
            {
                Debug.Log("Adding single fast travel");
                // Use the product ID to calculate how many fast travels player gets
                AddFastTravelsBought(product.definition.id, 1);
            }
            if (product.definition.id.Contains("3_pack"))
            {
                Debug.Log("Adding 3 pack fast travel");
                // Use the product ID to calculate how many fast travels player gets
                AddFastTravelsBought(product.definition.id, 3);
            }
            if (product.definition.id.Contains("5_pack"))
            {
                Debug.Log("Adding 5 pack fast travel");
                // Use the product ID to calculate how many fast travels player gets
                AddFastTravelsBought(product.definition.id, 5);
            }
            if (product.definition.id.Contains("10_pack"))
            {
                Debug.Log("Adding 10 pack fast travel");
                // Use the product ID to calculate how many fast travels player gets
                AddFastTravelsBought(product.definition.id, 10);
            }
        }
        else
        {
            Debug.Log("Couldn't complete prdouct unlcok");
        }
    }

    private void HandleStarsCollectedFromMap(int collectedValue)
    {
        if(this.currentStarIndex == 1000 && this.currentMapInStar == 2)
        {
            return;
        }
        else if(this.currentStarIndex == 1001 && this.currentMapInStar == 2)
        {
            return;
        }

        if (this.CheckStarsCollectedFromMap(this.currentStarIndex, this.currentMapInStar))
        {
            int lastCollectedValue = this.GetStarsCollectedFromMap(this.currentStarIndex, this.currentMapInStar);
            // If collected value is less than last collecetd value, replace value
            if (lastCollectedValue < collectedValue)
            {
                this.ReplaceCollectedStarsForMap(this.currentStarIndex, this.currentMapInStar, collectedValue);
            }
        }
        else
        {
            SetStarsCollectedFromMap(this.currentStarIndex, this.currentMapInStar, collectedValue);
        }
        
    }

    /// <summary>
    /// Event handler for purchased products collected. This is called after a succesfull purchase sequence
    /// </summary>
    /// <param name="galaxyList">List of galaxy IDs which player unlocked</param>
    private void HandlePurchasedProductsCollected(List<int> galaxyList)
    {
        // If ALLOW_PLAY_ON_ALL_GALAXIES is true, this is never hit
        if (!GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES)
        {
            // Add new galaxies for player
            foreach (int galaxyIndex in galaxyList)
            {
                this.AddGalaxyToPlayer(galaxyIndex);
            }
        }
    }

    private void HandleConsumeFastTravel(int fastTravelID)
    {
        this.DecreaseFromStarFTValue(fastTravelID);
        this.gamePaused = false; // resume game
    }

    private void HandleTutorialRecapRequest(int tutorial)
    {
        this.tutorialToShow = tutorial;
    }

    private void HandleMapSwipeCount(int count)
    {
        this.currentMapSwipeCount = count;
    }

    #endregion

    #region Save/Load Operations

    /// <summary>
    /// Serializes current playerdata instance.
    /// </summary>
    /// <returns></returns>
    public string Serialize()
    {
        return JsonUtility.ToJson(this);
    }

    /// <summary>
    /// Suggests the GameDatabase to save the current player data.
    /// </summary>
    public void SaveToDatabase()
    {
        string output = this.Serialize();

        if (GameConstants.INTERNETCONNECTION_ENABLED)
        {
            WorldScript.instance.gameDatabase.SavePlayerDataJSONString(output);
        }
        else
        {
            WorldScript.instance.gameDatabase.SavePlayerDataJSONString(output);
        }
    }

    /// <summary>
    /// Attempts to read the player data from the GameDatabase; a loaded save replaces this instance as WorldScript.instance.playerData (its handlers move to the new instance).
    /// </summary>
    public void LoadFromDatabase()
    {
        string playerDataRaw = string.Empty;

        playerDataRaw = WorldScript.instance.gameDatabase.LoadPlayerDataJSONString();

        // Playerdata does not exist in saves, either new install or deleted
        if (playerDataRaw == null)
            return;

        Debug.Log("Playerdata loaded from PlayerPrefs: " + playerDataRaw);

        this.DeregisterHandlers();
        PlayerData loadedPlayerData = JsonUtility.FromJson<PlayerData>(playerDataRaw);

        if (string.IsNullOrEmpty(loadedPlayerData.guid))
        {
            loadedPlayerData.guid = Guid.NewGuid().ToString();
        }

        WorldScript.instance.playerData = loadedPlayerData;
        WorldScript.instance.playerData.RegisterHandlers();
        GameConstants.IS_VIBRATION_ENABLED = loadedPlayerData.phoneVibration;

        // Send game settings after loading from database. Sound manager and voice over manager listen to this call
        // Needed so save file is loaded in the same frame and not at awake stage. Required otherwise sound volumes are defaulted to 1.
        GameEvents.SignalGameSettingsLoaded(WorldScript.instance.playerData.ConstructGameSettingsObject());
    }

    /// <summary>
    /// Save fast travels as seperate save
    /// </summary>
    public void SaveFastTravelsToDatabase(bool isForced = false)
    {
        fastTravels.complimentaryUsed = GameConstants.HAS_GOT_COMPLIMENTARY_FT;
        string output = JsonUtility.ToJson(fastTravels);
        if (output != string.Empty && GameConstants.INTERNETCONNECTION_ENABLED)
        {
            WorldScript.instance.gameDatabase.SaveFastTravelsJSONString(output);
            Debug.Log("Fast Travels saved to PlayerPrefs: " + output);
        }
    }

    /// <summary>
    /// Load fast travels from player prefs
    /// </summary>
    public void LoadFastTravels()
    {
        string fastTravelsRaw = string.Empty;

        fastTravelsRaw = WorldScript.instance.gameDatabase.LoadFastTravelsJSONString();

        this.fastTravels = string.IsNullOrEmpty(fastTravelsRaw) ? new FastTravels() : JsonUtility.FromJson<FastTravels>(fastTravelsRaw);

        // If fastravelrule is no longer in place, set static value back to false for the next adventure.
        GameConstants.HAS_GOT_COMPLIMENTARY_FT = fastTravels.complimentaryUsed;

        if (fastTravelsRaw == string.Empty)
        {
            // Save if PlayerPrefs for Fast travels is empty
            this.SaveFastTravelsToDatabase();
        }

        Debug.Log("Fast travels in player data: " + this.fastTravels);
    }

    public GameSettings ObtainGameSettings()
    {
        GameSettings newSettings = new GameSettings();
        newSettings.musicVolume = this.musicVolume;
        newSettings.effectsvolume = this.effectsVolume;

        return newSettings;
    }

    #endregion
}
