/*
 * Stateless numeric helpers: range parameters and easing curves between two values, per-component
 * mapping of values and vectors from one scale onto another, random picks drawn from the generator
 * on WorldScript.instance, and clamping. The interpolation functions take t in 0..1 to move from a
 * to b. MatchOnAnotherScale combines ParameterFromRange with LinearInterpolation to carry a value
 * from one range into another.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public static class MathUtils {

    /// <summary>
    /// Inverse of linear interpolation: a=10, b=20, t=15 gives 0.5. Values outside the range give
    /// results below 0 or above 1.
    /// </summary>
    public static float ParameterFromRange(float a, float b, float t) {
		return (t - a)/(b -a);
	}
	
    /// <summary>
    /// cos(t*pi)*0.5+0.5 falls from 1 to 0 as t goes from 0 to 1, so c rises from 0 to 1 slowly at
    /// both ends. For example, t=0.25 gives c of about 0.146.
    /// </summary>
    public static float CosineInterpolation(float a, float b, float t) {
        double c = 1 - (Math.Cos(t * Math.PI) * 0.5 + 0.5);
        return a + (float)c * (b - a);
    }

    public static float LinearInterpolation(float a, float b, float t) {
        return a + t * (b - a);
    }

    /// <summary>
    /// Powers above 1 start slow and finish fast, and powers below 1 do the reverse. With t in 0..1
    /// the ends still land on a and b.
    /// </summary>
    public static float ExponentInterpolation(float a, float b, float t, float power) {
        return a + (float)Math.Pow(t, power) * (b - a);
    }

    public static float CubicInterpolation(float a, float b, float t) {
        // Uses power 2, so t=0.5 covers a quarter of the way from a to b.
        return ExponentInterpolation(a, b, t, 2);
    }

    public static float SquareRootInterpolation(float a, float b, float t) {
        return ExponentInterpolation(a, b, t, 1/2f);
    }

    public static float CubicRootInterpolation(float a, float b, float t) {
        return ExponentInterpolation(a, b, t, 1/3f);
    }
	
	public static Vector3 InterpolateVector(Vector3 vecA, Vector3 vecB, float t ) {
		float x = LinearInterpolation (vecA[0], vecB[0], t);
		float y = LinearInterpolation (vecA[1], vecB[1], t);
		float z = LinearInterpolation (vecA[2], vecB[2], t);
		return new Vector3 (x, y, z);
	}
	
	public static Vector2 InterpolateVector(Vector2 vecA, Vector2 vecB, float t ) {
		float x = LinearInterpolation (vecA[0], vecB[0], t);
		float y = LinearInterpolation (vecA[1], vecB[1], t);
		return new Vector2 (x, y);
	}
	
    /// <summary>
    /// Without clamp, values outside scale A extrapolate past scale B; with clamp they stop at the
    /// nearer scale-B end. The clamp tests assume scaleA_start is below scaleA_end. For example, 5
    /// on 0..10 mapped onto 100..200 gives 150.
    /// </summary>
    public static float MatchOnAnotherScale(float sourceValue, 
        float scaleA_start, float scaleA_end,
        float scaleB_start, float scaleB_end, bool clamp = false) {

        if (clamp) {
            if (sourceValue < scaleA_start) {
                return scaleB_start;
            }
            else if (sourceValue > scaleA_end)
                return scaleB_end;
        }

        var t = ParameterFromRange(scaleA_start, scaleA_end, sourceValue);
        return LinearInterpolation(scaleB_start, scaleB_end, t);
    }

    public static Vector3 MatchOnAnotherScale(float sourceValue,
        float scaleA_start, float scaleA_end,
        Vector3 scaleB_start, Vector3 scaleB_end, bool clamp = false) {

        return new Vector3(
            MatchOnAnotherScale(sourceValue, scaleA_start, scaleA_end,
                            scaleB_start.x, scaleB_end.x, clamp),
        
            MatchOnAnotherScale(sourceValue, scaleA_start, scaleA_end,
                            scaleB_start.y, scaleB_end.y, clamp),

            MatchOnAnotherScale(sourceValue, scaleA_start, scaleA_end,
                            scaleB_start.z, scaleB_end.z, clamp) );
    }

    public static Vector3 MatchOnAnotherScale(Vector3 sourceVector,
        Vector3 scaleA_start, Vector3 scaleA_end,
        Vector3 scaleB_start, Vector3 scaleB_end ) {

        return new Vector3(
            MatchOnAnotherScale(sourceVector.x, scaleA_start.x, scaleA_end.x,
                            scaleB_start.x, scaleB_end.x),
        
            MatchOnAnotherScale(sourceVector.y, scaleA_start.y, scaleA_end.y,
                            scaleB_start.y, scaleB_end.y),

            MatchOnAnotherScale(sourceVector.z, scaleA_start.z, scaleA_end.z,
                            scaleB_start.z, scaleB_end.z));
    }

    public static T RandomPick<T>( IList<T> list) {
        // Draws an index below list.Count from the shared generator, so an empty list has no valid
        // index.
        int randomIndex = WorldScript.instance.random.Next(list.Count);
        return list[randomIndex]; 
    }	

    public static List<T> MultipleRandomPick<T>(IList<T> list, int amount) {
        // Asking for more items than the list holds returns null rather than a partial list;
        // amount 0 gives an empty list.
        if (amount > list.Count) return null;

        var remainingItems = new List<T>(list);
        var resultList = new List<T>();
        for (var i = 0; i < amount; i++) {
            T entry = RandomPick<T>(remainingItems);
            resultList.Add(entry);
            // Removing the pick stops it from being chosen twice. With duplicate values, the first
            // equal item is removed, which still shrinks the pool by one.
            remainingItems.Remove(entry);
        }

        return resultList;
    }

    public static List<T> RandomPermutation<T> (IList<T> list) {
        // Picking every item without replacement yields the whole list in random order.
        return MultipleRandomPick<T>(list, list.Count);
    }

    public static T WeightedRandom<T> (List<ElementProbabilityPair<T>> weightList) {
        var probabilitySum = 0f;

        foreach (var epPair in weightList) {
            probabilitySum += epPair.probability;
        }        

        // Scales a draw from Next(1000000) by one millionth of the weight sum. For example,
        // weights 1 and 3 give sum 4, and a draw of 500000 gives point 2.0.
        var randomPoint = probabilitySum * WorldScript.instance.random.Next(1000000) / 1e6f;


        var probabilityAccum = 0f;
        foreach (var epPair in weightList) {
            probabilityAccum += epPair.probability;
            // The first element whose running total passes the point wins. With weights 1 and 3
            // and point 2.0, the totals are 1 then 4, so the second element is returned.
            if (probabilityAccum > randomPoint) {
                return epPair.element;
            }
        }

        // Reached when no running total exceeds the point, such as when every weight is zero; the
        // last element is then used.
        return weightList[weightList.Count-1].element;
    }
    
    public static void BoundedAdd(ref int target, int amount, int lowLimit, int highLimit) {
        // Adds and then clamps; for example, 8 + 5 with limits 0..10 leaves 10.
        target += amount;
        Clamp(ref target, lowLimit, highLimit);
    }

    public static void Clamp(ref float value, float min, float max) {
        if (value > max) value = max;
        else if (value < min) value = min;
    }

    public static void Clamp(ref int value, int min, int max) {
        if (value > max) value = max;
        else if (value < min) value = min;
    }
}
