/*
 * Estimates frames per second from a sliding window of timestamps. Reset sets the window length,
 * and Update appends each frame time. FPS computes a cached value that stays until the next Update
 * or Reset, and it needs Reset first: with a zero window only the newest time is kept, so FPS
 * stays 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FrameStatistics {
    private static float secondInterval;
    private static List<float> timeList = new List<float>();
    /// <summary>
    /// Null means the cached value is stale.
    /// </summary>
    private static int? _FPS;
    public static int FPS {
        get {
            float first, last;
            if(!_FPS.HasValue) {
                if(timeList.Count==0) {
                    _FPS = 0;
                    return _FPS.Value;
                }
                RemoveOldTimesFromList();
                first = FirstTimeOnList();
                last = LastTimeOnList();
                // Guards against dividing by zero when only one time remains.
                if(last<=first) {
                    _FPS = 0;
                    return _FPS.Value;
                }
                // Counts the intervals between timestamps: 31 timestamps spanning 0.5 seconds give 60.
                _FPS = (int)((timeList.Count()-1)/(last-first));
            }
            return _FPS.Value;
        }
    }
    private static float LastTimeOnList() {
        int count = timeList.Count;

        if(count==0) {
            return 0f;
        }
        return timeList[count-1];
    }
    private static float FirstTimeOnList() {
        int count = timeList.Count;
        
        if(count==0) {
            return 0f;
        }
        return timeList[0];
    }
    private static void RemoveOldTimesFromList() {
        var currentTime = LastTimeOnList();
        // With a window of 1 and times 0, 0.5 and 1.2, the newest is 1.2, so 0 is dropped.
        timeList.RemoveAll(time => currentTime-time>secondInterval);
    }
    public static void Reset(float secondInterval) {
        FrameStatistics.secondInterval = secondInterval;
        timeList = new List<float>();
        _FPS = null;
    }
    public static void Update(float currentTime) {
        timeList.Add(currentTime);
        RemoveOldTimesFromList();
        _FPS = null;
    }
}
