/*
 * Groups the scene's stars and lanes by galaxy and answers queries about them for the player's
 * current galaxy. The first read of either dictionary property walks every galaxy's star container
 * once and fills both maps together, and every later call reuses them. Galaxy-jump lookups, star
 * search by index and the visible-map builder all start from AllStarsInGalaxy and read StarScript
 * and DestinationConnector data on each object. Per-star map counts go through a SimpleCache that
 * asks the game database.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class StarUtils
{
    /// <summary>
    /// Galaxy index to its stars, filled only by ConstructGalaxyStarMappings; a galaxy with no star
    /// objects gets no key.
    /// </summary>
    private static Dictionary<int, List<GameObject>> _galaxyStarMap;
    /// <summary>
    /// Reverse of _galaxyStarMap; Dictionary.Add throws ArgumentException if the same star object
    /// turns up twice while it is filled.
    /// </summary>
    private static Dictionary<GameObject, int> _starGalaxyMap;

    public static Dictionary<int, List<GameObject>> GalaxyStarDict
    {
        get
        {
            // Either property can trigger the build, and it sets both maps, so the other
            // property's null check then passes.
            if (_galaxyStarMap == null)
            {
                ConstructGalaxyStarMappings();
            }
            return _galaxyStarMap;
        }
    }

    public static Dictionary<GameObject, int> StarGalaxyDict
    {
        get
        {
            if (_starGalaxyMap == null)
            {
                ConstructGalaxyStarMappings();
            }
            return _starGalaxyMap;
        }
    }

    struct StarAndGalaxy
    {
        public GameObject star;
        public int galaxy;
    }

    /// <summary>
    /// A galaxy's index is its position in the starmaps list, so reordering that list changes every
    /// index stored in the maps. Each object under a galaxy's starContainer returned by
    /// AllDescendants(true) counts as a star.
    /// </summary>
    private static List<StarAndGalaxy> _IterateStarAndGalaxies()
    {
        List<GameObject> galaxies = WorldScript.instance.starMapContainer.GetComponent<StarMapContainerScript>().starmaps;
        List<StarAndGalaxy> starAndGalaxyList = new List<StarAndGalaxy>();
        for (int i = 0; i < galaxies.Count; i++)
        {
            GameObject starContainer = galaxies[i].GetComponent<StarMapScript>().starContainer;
            foreach (GameObject star in starContainer.AllDescendants(true))
            {
                starAndGalaxyList.Add(new StarAndGalaxy { star = star, galaxy = i });
            }
        }
        return starAndGalaxyList;
    }

    static void ConstructGalaxyStarMappings()
    {
        _galaxyStarMap = new Dictionary<int, List<GameObject>>();

        _starGalaxyMap = new Dictionary<GameObject, int>();
        foreach (StarAndGalaxy starAndGalaxy in _IterateStarAndGalaxies())
        {
            _starGalaxyMap.Add(starAndGalaxy.star, starAndGalaxy.galaxy);
            if (!_galaxyStarMap.ContainsKey(starAndGalaxy.galaxy))
            {
                _galaxyStarMap.Add(starAndGalaxy.galaxy, new List<GameObject>());
            }
            _galaxyStarMap[starAndGalaxy.galaxy].Add(starAndGalaxy.star);
        }

        Debug.Log("Constructed galaxy star mappings");
    }

    //Class to handle the levels cache in the game database
    private class MapCountCacheClass : SimpleCache<int, int>
    {
        /// <summary>
        /// Asks the game database for the map count of the given star index, so the cache can hold
        /// that value under the key.
        /// </summary>
        public override int FillCacheForKey(int key)
        {
            return WorldScript.instance.gameDatabase.MapCountInStar(key);
        }
    }


    // should never change
    private static MapCountCacheClass MapCountCache = new MapCountCacheClass();

    public static List<GameObject> AllStarsInGame()
    {
         // Copies the keys into a new list, so callers may change it without affecting the map.
         return new List<GameObject>(StarGalaxyDict.Keys);
    }

    /// <summary>
    /// Returns an enumerable of all GameObjects (with StarScript components) within galaxy.
    /// If galaxyIndex not specified, defaults to the galaxy index of the player's CurrentGalaxy.
    /// </summary>
    public static List<GameObject> AllStarsInGalaxy(int galaxyIndex = -1)
    {
        // When galaxyIndex is given it is checked against the key count, so a value past the last
        // galaxy returns null; a galaxy index with no stars throws KeyNotFoundException on the
        // lookup. The list returned is the one stored in the map, not a copy.
        int galIndex = galaxyIndex == -1 ? WorldScript.instance.playerData.currentGalaxy : galaxyIndex;
        if (galaxyIndex > GalaxyStarDict.Count - 1)
        {
            return null;
        }
        return GalaxyStarDict[galIndex];
    }

    /// <summary>
    /// Returns a list of all lane GameObjects within galaxy.
    /// If galaxyIndex not specified, defaults to the galaxy index of the player's CurrentGalaxy.
    /// </summary>
    public static List<GameObject> AllLanesInGalaxy(int galaxyIndex = -1)
    {
        int galIndex = galaxyIndex == -1 ? WorldScript.instance.playerData.currentGalaxy : galaxyIndex;
        // Indexes starmaps directly, unlike AllStarsInGalaxy, so an out-of-range index throws
        // ArgumentOutOfRangeException.
        GameObject galaxyObject = WorldScript.instance.starMapContainer.GetComponent<StarMapContainerScript>().starmaps[galIndex];
        GameObject laneContainer = galaxyObject.GetComponent<StarMapScript>().laneContainer;
        return laneContainer.AllDescendants(true).ToList();
    }

    public static int StarIndex(this GameObject star)
    {
        return star.GetComponent<StarScript>().index;
    }

    public static int Galaxy(this GameObject star)
    {
        // Throws KeyNotFoundException for an object that was not under any galaxy's star
        // container.
        return StarGalaxyDict[star];
    }

    public static bool IsSolved(this GameObject star)
    {
        return WorldScript.instance.playerData.IsStarSolved(star.StarIndex());
    }

    public static int MapCountInStar(int starIndex)
    {
        return MapCountCache.Get(starIndex);
    }

    public static GameObject TargetStarForGalaxyJump(int oldGalaxyIndex, int newGalaxyIndex)
    {
        List<GameObject> newGalaxyStars = AllStarsInGalaxy(newGalaxyIndex);
        // Finds, in the new galaxy, the portal host whose leadsToStar lies in the old galaxy;
        // FirstOrDefault gives null when none matches.
        return (from GameObject star in newGalaxyStars
                let starScript = star.GetComponent<StarScript>()
                where starScript.isGalaxyPortalHost && starScript.leadsToStar.Galaxy() == oldGalaxyIndex
                select star).FirstOrDefault();
    }

    public static GameObject SourceStarForGalaxyJump(int oldGalaxyIndex, int newGalaxyIndex)
    {
        List<GameObject> oldGalaxyStars = AllStarsInGalaxy(oldGalaxyIndex);
        // Mirror of TargetStarForGalaxyJump: the host in the old galaxy whose leadsToStar lies in
        // the new galaxy.
        return (from GameObject star in oldGalaxyStars
                let starScript = star.GetComponent<StarScript>()
                where starScript.isGalaxyPortalHost && starScript.leadsToStar.Galaxy() == newGalaxyIndex
                select star).FirstOrDefault();
    }

    public static GameObject StarByIndex(int index)
    {
        // Searches only the player's current galaxy, so a star index from another galaxy yields
        // null.
        List<GameObject> allStars = AllStarsInGalaxy();
        return (from GameObject star in allStars
                where star.GetComponent<StarScript>().index == index
                select star).FirstOrDefault();
    }
    public static StarAndLaneGameObjects ActivatedStarsAndLanes()
    {
        // Indices 1000 and 1001 are added so they count as solved for the rest of this method.
        List<int> solvedStarsIndices = WorldScript.instance.playerData.SolvedStars();
        solvedStarsIndices.AddIfMissing(1000);
        solvedStarsIndices.AddIfMissing(1001);
        List<GameObject> allStars = AllStarsInGalaxy();
        List<GameObject> allLanes = AllLanesInGalaxy();

        var newGalaxyStars = new List<GameObject>();
        var newGalaxyLanes = new List<GameObject>();

        //tutorial star, entry star should always show
        newGalaxyStars.AddIfMissing(allStars.Where(star => star.GetComponent<StarScript>().isEntryStar));
        newGalaxyStars.AddIfMissing(allStars.Where(star => star.GetComponent<StarScript>().isTutorialStar));
        // Solved stars are matched by StarScript.index against the current galaxy's stars only.
        List<GameObject> solvedGalaxyStars = allStars.Where(starObject => solvedStarsIndices.Contains(starObject.GetComponent<StarScript>().index)).ToList();
        //pull in all unsolved/nonvisited stars connected by solved lanes, to provide super-hints and next direction
        foreach (GameObject laneObject in allLanes)
        {
            DestinationConnector laneScript = laneObject.GetComponent<DestinationConnector>();
            GameObject startStar = laneScript.startTransform.gameObject, endStar = laneScript.endTransform.gameObject;
            // A lane is shown when at least one end star is solved, and then both its ends are
            // shown too; for example a lane from solved star A to unsolved B adds A, B and the
            // lane.
            if (!solvedGalaxyStars.Contains(startStar) && !solvedGalaxyStars.Contains(endStar))
            {
                //we don't have evidence we've touched this lane yet, skip it
                continue;
            }
            else
            {
                newGalaxyStars.AddIfMissing(endStar);
                newGalaxyStars.AddIfMissing(startStar);
                newGalaxyLanes.AddIfMissing(laneObject);
            }

        }

        //pull in host galaxy portals of solved stars
        foreach (GameObject star in allStars)
        {
            StarScript starScript = star.GetComponent<StarScript>();
            if (!starScript.isGalaxyPortalHost)
            {
                continue;
            }
            // Visibility of a portal host depends on whether its destination is solved, not on the
            // host itself.
            if (!starScript.leadsToStar.IsSolved())
            {   //don't show host star if destination star isn't solved yet
                continue;
            }
            newGalaxyStars.AddIfMissing(star);
           
        }

        //pull in portal stars if either of their lead stars is solved
        newGalaxyStars.AddIfMissing(allStars.Where(star =>
           {
               StarScript starScript = star.GetComponent<StarScript>();
               if (!starScript.isGalaxyPortal)
               {
                   return false;
               }
               // The destination is read through the host's StarScript, not from the portal star's
               // own leadsToStar.
               GameObject hostStar = starScript.hostStar, destinationStar = starScript.hostStar.GetComponent<StarScript>().leadsToStar;
               return hostStar.IsSolved() || destinationStar.IsSolved();
           }));

        //link/lane set up for all the galaxy portals
        foreach (GameObject laneObject in allLanes)
        {
            DestinationConnector laneScript = laneObject.GetComponent<DestinationConnector>();
            GameObject startStar = laneScript.startTransform.gameObject;
            GameObject endStar = laneScript.endTransform.gameObject;
            List<GameObject> linkedStars = new List<GameObject>() {startStar, endStar };
            foreach (GameObject star in linkedStars)
            {
                if (star.GetComponent<StarScript>().isGalaxyPortal && newGalaxyStars.Contains(star))
                {
                    newGalaxyLanes.AddIfMissing(laneObject);
                }
            }
        }
        return new StarAndLaneGameObjects { stars = newGalaxyStars, lanes = newGalaxyLanes };
    }

    class GameObjectHeightComparer : IComparer<GameObject>
    {
        public int Compare(GameObject a, GameObject b)
        {
            // Sorting with this comparer puts stars in ascending Y order, so the lowest star comes
            // first.
            float yA = a.Y(), yB = b.Y();
            if (yA == yB) return 0;
            return yA < yB ? -1 : 1;
        }
    }

    /// <summary>
    /// Sorts the chosen stars by height and takes one end: for Y values 2, 5 and -1 the order is
    /// -1, 2, 5, so topmost gives the star at 5 and the default gives the one at -1. When active is
    /// false the sorted list is the one stored in GalaxyStarDict, so its stored order changes as
    /// well. First and Last throw InvalidOperationException on an empty list.
    /// </summary>
    public static GameObject ExtremumStar(bool topmost = false, bool active = false)
    {
        List<GameObject> stars;
        if (active)
        {
            stars = ActivatedStarsAndLanes().stars;
        }
        else
        {
            stars = AllStarsInGalaxy();
        }
        stars.Sort(new GameObjectHeightComparer());
        if (topmost)
        {
            return stars.Last();
        }
        else
        {
            return stars.First();
        }
    }
}
