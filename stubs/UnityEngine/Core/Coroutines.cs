// Stand-in for Unity's coroutines as the game uses them: WaitForSeconds, CustomYieldInstruction (WWW) and
// the runner. A routine started by StartCoroutine (or an IEnumerator Start) runs at once up to its first
// yield, then goes on after Update in a later frame: `null` or any other value waits one frame,
// WaitForSeconds until Time.time reaches its end, a CustomYieldInstruction while it keeps waiting. A
// routine ends with its script's object leaving the active scene or the script being destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    internal static class CoroutineRunner
    {
        private sealed class Routine
        {
            internal MonoBehaviour Owner;
            internal IEnumerator Steps;
            internal bool Done;
            internal int LastStepFrame;
            internal float ResumeTime;
            internal CustomYieldInstruction WaitingFor;
        }

        private static readonly List<Routine> s_Routines = new List<Routine>();

        internal static void Start(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { Owner = owner, Steps = steps };
            s_Routines.Add(routine);
            Step(routine);
        }

        // Runs the routine up to its next yield and notes what that yield waits for.
        private static void Step(Routine routine)
        {
            routine.LastStepFrame = Engine.s_FrameIndex;
            routine.ResumeTime = float.NegativeInfinity;
            routine.WaitingFor = null;
            try
            {
                if (!routine.Steps.MoveNext())
                {
                    routine.Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                routine.Done = true;
                return;
            }
            object yielded = routine.Steps.Current;
            if (yielded is WaitForSeconds)
            {
                routine.ResumeTime = Time.time + ((WaitForSeconds)yielded).m_Seconds;
            }
            routine.WaitingFor = yielded as CustomYieldInstruction;
        }

        private static bool OwnerActive(Routine routine)
        {
            MonoBehaviour owner = routine.Owner;
            return !owner.m_Destroyed && !owner.m_Dying && owner.m_GameObject.m_InScene
                && owner.m_GameObject.activeInHierarchy;
        }

        private static bool StillWaiting(Routine routine)
        {
            // A little slack, so that float sums of the frame step reach the end time.
            if (Time.time + 0.0001f < routine.ResumeTime)
            {
                return true;
            }
            if (routine.WaitingFor == null)
            {
                return false;
            }
            try
            {
                return routine.WaitingFor.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        // Called each frame after Update; routines started meanwhile wait for the next frame.
        internal static void Tick()
        {
            foreach (Routine routine in s_Routines.ToArray())
            {
                if (routine.Done || routine.LastStepFrame >= Engine.s_FrameIndex)
                {
                    continue;
                }
                if (!OwnerActive(routine))
                {
                    routine.Done = true;
                }
                else if (!StillWaiting(routine))
                {
                    Step(routine);
                }
            }
            s_Routines.RemoveAll(routine => routine.Done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Routine routine in s_Routines)
            {
                if (ReferenceEquals(routine.Owner, owner))
                {
                    routine.Done = true;
                }
            }
        }
    }
}
