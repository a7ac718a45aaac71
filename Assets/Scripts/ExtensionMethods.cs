/*
 * Static extension helpers shared across the game: searching and relayering GameObject
 * hierarchies, looking up animation end times, formatting arrays, lists and dictionaries as
 * strings, set-like adds to collections, and queries over Tetra sequences. Most helpers stand
 * alone. ConnectedSubset builds on AddIfMissing, the TetraWith… helpers build on the charge
 * minimum and maximum, and CopyLayerToAllDescendants builds on AllDescendants. The class has no
 * fields, so calls can come in any order.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

internal static class ExtensionMethods
{
    #region Game Object extensions

    public static GameObject FindDescendantObject(this GameObject parent, string descendantName)
    {
        // GetComponentsInChildren(true) also returns parent's own Transform and inactive objects,
        // so parent itself can match; the first match in that order is returned.
        Transform[] allDescendantTransforms = parent.GetComponentsInChildren<Transform>(true);
        foreach (Transform descendantTransform in allDescendantTransforms)
        {
            if (descendantTransform.name == descendantName)
                return descendantTransform.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Depth-first, parent before children. Only the top call honours excludeSelf, because the
    /// recursive calls use the default false and so include every child.
    /// </summary>
    public static List<GameObject> AllDescendants(this GameObject parent, bool excludeSelf = false)
    {
        List<GameObject> returnList = new List<GameObject>();
        if (!excludeSelf)
        {
            returnList.Add(parent);
        }
        foreach (Transform child in parent.transform) {
            returnList.AddRange(child.gameObject.AllDescendants());
        }
        return returnList;
    }

    public static void CopyLayerToAllDescendants(this GameObject parent)
    {
        int parentLayer = parent.layer;
        // Passing true keeps parent out of the list, so only descendants are assigned.
        foreach (GameObject descendant in parent.AllDescendants(true))
        {
            descendant.layer = parentLayer;
        }
    }

    public static Vector3 Pos(this GameObject gameObject)
    {
        return gameObject.transform.position;
    }

    public static float X(this GameObject gameObject)
    {
        return gameObject.Pos().x;
    }

    public static float Y(this GameObject gameObject)
    {
        return gameObject.Pos().y;
    }

    public static float Z(this GameObject gameObject)
    {
        return gameObject.Pos().z;
    }

    public static void DestroyAndReassignToParent(this GameObject target, GameObject newParent)
    {
        // The object is moved under newParent first; Unity's Object.Destroy is deferred, so it
        // stays there until the end of the current frame.
        target.transform.SetParent(newParent.transform);
        Object.Destroy(target);
    }

    #endregion // Game Object extensions

    #region Animator extensions

    /// <summary>
    /// Writes the clip's end time (current Time.time plus its length) into endTime, e.g. 10.0 +
    /// 2.5 = 12.5. If several clips share the name, the last one wins; if none match, endTime
    /// is unchanged.
    /// </summary>
    public static void StartAnimationTracking(this Animator animator, string clipName, ref float endTime)
    {
        RuntimeAnimatorController rac = animator.runtimeAnimatorController;
        for (int i = 0; i < rac.animationClips.Length; i++)
        {

            if (rac.animationClips[i].name == clipName)
                endTime = Time.time + rac.animationClips[i].length;
        }
    }

    #endregion // Animator extensions

    #region Logging extensions

    /// <summary>
    /// Each element is followed by a space, including the last one, and nulls print as "null", e.g.
    /// {1, null} gives "1 null ".
    /// </summary>
    public static string PrintArray(this object[] array)
    {
        string returnString = string.Empty;
        foreach (object o in array)
        {
            returnString += o != null ? o.ToString() : "null";
            returnString += " ";
        }
        return returnString;
    }

    public static string PrintArray<T>(this T[] array)
    {
        string returnString = string.Empty;
        foreach (T o in array)
        {
            returnString += o != null ? o.ToString() : "null";
            returnString += " ";
        }
        return returnString;
    }

    public static string Print<T>(this List<T> list)
    {
        string returnString = string.Empty;
        foreach (T o in list)
        {
            returnString += o.ToString() + " ";
        }
        return returnString;
    }

    #endregion // Logging extensions

    #region Collection extensions

    /// <summary>
    /// Duplicate detection uses the collection's own Contains, so equality follows the collection's
    /// rules.
    /// </summary>
    public static void AddIfMissing<T>(this ICollection<T> collection, T target)
    {
        if (!collection.Contains(target))
        {
            collection.Add(target);
        }
    }

    public static void AddIfMissing<T>(this ICollection<T> collection, ICollection<T> collectionToAdd)
    {
        foreach (T element in collectionToAdd)
        {
            collection.AddIfMissing<T>(element);
        }
    }

    public static void AddIfMissing<T>(this ICollection<T> collection, IEnumerable<T> collectionToAdd)
    {
        foreach (T element in collectionToAdd)
        {
            collection.AddIfMissing<T>(element);
        }
    }

    /// <summary>
    /// Builds a new list, but the elements are the same references as in source.
    /// </summary>
    public static List<T> ShallowCopy<T>(this IEnumerable<T> source)
    {
        List<T> result = new List<T>();
        foreach (T element in source)
        {
            result.Add(element);
        }
        return result;
    }

    /// <summary>
    /// Returns the 1-based position of the first toggle that is on, e.g. a third toggle on gives 3,
    /// or -1 when none is on.
    /// </summary>
    public static int GetToggleGroupValue(this Toggle[] togglesGroup)
    {
        for (int i = 0; i < togglesGroup.Length; i++)
        {
            if (togglesGroup[i].isOn)
                return i + 1;
        }
        return -1;        
    }

    #endregion // Collection extensions

    #region IEnumerable<Tetra> extensions

    /// <summary>
    /// Flood fill. Each pass gathers every tetra in sourceList that is connected to an included
    /// tetra and not yet included, and the loop stops after a pass finds none. sourceTetra is
    /// always the first element, even if sourceList lacks it.
    /// </summary>
    public static List<Tetra> ConnectedSubset(this IEnumerable<Tetra> sourceList, Tetra sourceTetra)
    {
        List<Tetra> returnList = new List<Tetra>();
        returnList.Add(sourceTetra);
        while (true)
        {
            bool changed = false;
            List<Tetra> tetrasToAdd = new List<Tetra>();
            foreach (Tetra alreadyIncludedTetra in returnList)
            {
                List<Tetra> neighboursToAdd = sourceList.Where(tetra => 
                    {return tetra.IsConnectedTo(alreadyIncludedTetra) && !returnList.Contains(tetra);}).ToList();
                if (neighboursToAdd.Any())
                {
                    changed = true;
                    tetrasToAdd.AddIfMissing<Tetra>(neighboursToAdd);
                }
            }
            if (!changed)
                break;
            // New tetras are added only after the foreach ends, because changing returnList while
            // it is being enumerated would throw.
            returnList.AddIfMissing<Tetra>(tetrasToAdd);
        }
        return returnList;
    }

    public static int HighestCharge(this IEnumerable<Tetra> sourceList)
    {
        // Max and Min throw InvalidOperationException on an empty sequence, and so do the
        // TetraWith… and AllTetrasWithLowestCharge helpers.
        return sourceList.Max(tetra => tetra.ChargeCount);
    }

    public static int LowestCharge(this IEnumerable<Tetra> sourceList)
    {
        return sourceList.Min(tetra => tetra.ChargeCount);
    }

    public static Tetra TetraWithHighestCharge(this IEnumerable<Tetra> sourceList)
    {
        int maxCharge = sourceList.HighestCharge();
        // When several tetras share the extreme charge, the first one in enumeration order is
        // returned.
        return sourceList.First(tetra => tetra.ChargeCount == maxCharge);
    }

    public static Tetra TetraWithLowestCharge(this IEnumerable<Tetra> sourceList)
    {
        int minCharge = sourceList.LowestCharge();
        return sourceList.First(tetra => tetra.ChargeCount == minCharge);
    }

    public static IEnumerable<Tetra> AllTetrasWithLowestCharge(this IEnumerable<Tetra> sourceList)
    {
        int minCharge = sourceList.LowestCharge();
        // minCharge is fixed now, but Where is lazy, so source is enumerated again each time the
        // result is consumed.
        return sourceList.Where(tetra => tetra.ChargeCount == minCharge);
    }

    public static IEnumerable<Tetra> ReceivingTetras(this IEnumerable<Tetra> sourceList)
    {
        // ToList takes a snapshot at call time, unlike the lazy results of OrderedByDirection and
        // AllTetrasWithLowestCharge.
        return sourceList.Where(tetra => !tetra.ChargeCapacityFull).ToList();
    }

    public static IEnumerable<Tetra> EmittingTetras(this IEnumerable<Tetra> sourceList)
    {
        return sourceList.Where(tetra => tetra.AvailableChargeCount > 0).ToList();
    }

    public static IEnumerable<Tetra> OrderedByDirection(this IEnumerable<Tetra> sourceList, Direction direction)
    {
        // UP and LEFT sort by ascending posY and posX, while DOWN and RIGHT sort descending. Any
        // other value returns source unordered.
        switch (direction)
        {
            case Direction.UP:
                return sourceList.OrderBy(tetra => tetra.posY);
            case Direction.DOWN:
                return sourceList.OrderByDescending(tetra => tetra.posY);
            case Direction.LEFT:
                return sourceList.OrderBy(tetra => tetra.posX);
            case Direction.RIGHT:
                return sourceList.OrderByDescending(tetra => tetra.posX);
            default:
                return sourceList;
        }
    }

    
    #endregion // IEnumerable<Tetra> collection extensions

    #region List<UnityEngine.Vector3> collection extensions

    /// <summary>
    /// Treats the points as evenly spaced over t from 0 to 1. Example: with 3 points and t = 0.75,
    /// width is 0.5, index is 1, intervalStart is 0.5 and elementPosition is 0.5, giving the
    /// midpoint of points 1 and 2.
    /// </summary>
    public static Vector3 Interpolate(this List<Vector3> vectorList, float t)
    {
        int count = vectorList.Count;
        if (count == 0)
            return Vector3.zero;
        if (count == 1)
            return vectorList[0];
        int vectorIntervalCount = count - 1;

        float intervalWidth = 1f/vectorIntervalCount;
        // Clamping t here keeps index + 1 within range, because t = 1 would otherwise give index =
        // count - 1.
        if (t <= 0)
            return vectorList[0];
        if (t >= 1)
            return vectorList[vectorList.Count - 1];
        int index = (int)((vectorList.Count - 1)*t);
        float intervalStart = intervalWidth*index;
        float elementPosition = (t - intervalStart)/intervalWidth;
        return MathUtils.InterpolateVector(vectorList[index], vectorList[index + 1], elementPosition);
    }

    #endregion // List<UnityEngine.Vector3> collection extensions

    #region Dictionary<K,V> collection extensions
    
    /// <summary>
    /// An existing key keeps its value and that value is returned. Otherwise value is stored and
    /// returned.
    /// </summary>
    public static V SetDefault<K,V>(this Dictionary<K,V> dict, K key, V value)
    {
        if (dict.ContainsKey(key))
        {
            return dict[key];
        } else {
            dict[key] = value;
            return value;
        }
    }

    public static void RemoveAll<K,V>(this Dictionary<K,V> dict, IEnumerable<K> sourceEnumerable)
    {
        // Keys are gathered before any removal, so passing dict.Keys itself does not modify the
        // dictionary during enumeration. Absent keys are ignored.
        List<K> existingKeys = new List<K>();
        foreach (K key in sourceEnumerable)
        {
            if (dict.ContainsKey(key))
            {
                existingKeys.Add(key);
            }
        }
        foreach (K keyToRemove in existingKeys) {
            dict.Remove(keyToRemove);
        }
    }

    public static void KeyForValue<K,V>(this Dictionary<K,V> dict, V value)
    {
        var pair = dict.FirstOrDefault(p => ReferenceEquals(p.Value, value));
    }
    
    public static string AsString<K,V>(this Dictionary<K,V> dict)
    {
        string returnString = string.Empty;
        foreach (K key in dict.Keys)
        {
            // One "key: value" line per entry, each ending in a newline.
            returnString += key + ": " + dict[key] + "\n";
        }
        return returnString;
    }

    #endregion // Dictionary<K,V> collection extensions

    #region List<StarSolvedMaps> collection extensions

    public static string AsString(this List<StarSolvedMaps> ssmList)
    {
        string returnString = string.Empty;
        foreach (StarSolvedMaps ssm in ssmList)
        {
            // Entries are concatenated with no separator.
            returnString += ssm.ToString();
        }
        return returnString;
    }

    #endregion // List<StarSolvedMaps> collection extensions

    #region T String extensions 

    /// <summary>
    /// Has no this modifier, so it is called as an ordinary static method; it just forwards to
    /// string.Replace.
    /// </summary>
    public static string ReplaceFromString(string value, string replaceable, string replacement)
    {
        return value.Replace(replaceable, replacement);
    } 

    #endregion // T String extensions
}
