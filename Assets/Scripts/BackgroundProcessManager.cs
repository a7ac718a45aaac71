/*
 * Keeps the running BackgroundProcess objects and advances them once per Update call, which
 * outside code must invoke each frame. GetNewProcess only queues a process in newProcessesList.
 * Update first drops finalized processes, then checks groups, then moves queued processes into
 * processList and updates all of them, so a new process runs in the same frame it joins. A group
 * registered with RegisterGroupFinalCall counts as running until no live or queued process carries
 * its ID; its callback then runs once and the registration is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class BackgroundProcessManager {

    static List<BackgroundProcess> processList = new List<BackgroundProcess>();
    static List<BackgroundProcess> newProcessesList = new List<BackgroundProcess>();
    static Dictionary<BackgroundProcessGroupID, Action> groupFinalCalls =
        new Dictionary<BackgroundProcessGroupID, Action>();

    public static bool GroupProcessesRunning (BackgroundProcessGroupID id) {
        return (groupFinalCalls.ContainsKey(id));
    }

    public static void RegisterGroupFinalCall (BackgroundProcessGroupID groupID, Action groupFinalCall) {
        groupFinalCalls[groupID] = groupFinalCall;
    }    

    static void GroupOperations () {
        List<BackgroundProcessGroupID> idsToRemove = new List<BackgroundProcessGroupID>();

        foreach (var id in groupFinalCalls.Keys) {
            var bpId = id;
            // Processes still waiting to join processList count too, so a group registered in the
            // frame its processes are created is not finished before they run.
            if (!processList.Exists(bp => bp.groupID == bpId) && !newProcessesList.Exists(bp => bp.groupID == bpId)) {
                idsToRemove.Add(bpId);
                if (groupFinalCalls[bpId] != null)
                    groupFinalCalls[bpId]();
            }
        }

        // Removal waits for this second loop because the dictionary cannot change while its keys
        // are being enumerated.
        foreach (var id in idsToRemove) {
            groupFinalCalls.Remove(id);
        }
    }

    public static void TerminateProcessGroup (BackgroundProcessGroupID groupID) {
        foreach (var bp in processList) {
            if (bp.groupID == groupID)
                bp.Terminate();
        }
    }


    public static BackgroundProcess GetNewProcess() {
        var bp = new BackgroundProcess();
        newProcessesList.Add(bp);
        return bp;
    }

    public static void Update() {        
        processList.RemoveAll(bp => bp.finalizedFlag);

        GroupOperations();

        processList.AddRange(newProcessesList);
        newProcessesList.Clear();    

        foreach (var process in processList) {
            process.Update();
        }
    }
}
