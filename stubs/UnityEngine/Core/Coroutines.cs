// Stand-in for Unity's coroutines: YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction,
// and the runner that steps them. As in Unity a coroutine runs at once up to its first yield, then
// resumes after Update: `null` (or any other value) waits one frame, WaitForSeconds until Time.time
// reaches the end, a CustomYieldInstruction (WWW) while keepWaiting, a nested IEnumerator or Coroutine
// until it ends. Deactivating or destroying the owner's object stops its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal bool m_Done;
        internal int m_WaitFrame;               // resumes in a later frame than this
        internal float m_WaitUntil = float.NegativeInfinity;
        internal Coroutine m_WaitFor;           // a nested coroutine that resumes this one when it ends
        internal Coroutine m_Waiter;
        internal CustomYieldInstruction m_WaitCustom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_All.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.m_WaitFor = null;
            co.m_WaitCustom = null;
            co.m_WaitUntil = float.NegativeInfinity;
            object current;
            try
            {
                if (!co.m_Routine.MoveNext())
                {
                    Finish(co);
                    return;
                }
                current = co.m_Routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            co.m_WaitFrame = Engine.s_FrameIndex;
            if (current is WaitForSeconds)
            {
                co.m_WaitUntil = Time.time + ((WaitForSeconds)current).m_Seconds;
            }
            else if (current is CustomYieldInstruction)
            {
                co.m_WaitCustom = (CustomYieldInstruction)current;
            }
            else if (current is Coroutine)
            {
                WaitFor(co, (Coroutine)current);
            }
            else if (current is IEnumerator)
            {
                WaitFor(co, Start(co.m_Owner, (IEnumerator)current));
            }
        }

        private static void WaitFor(Coroutine co, Coroutine nested)
        {
            if (!nested.m_Done)
            {
                co.m_WaitFor = nested;
                nested.m_Waiter = co;
            }
        }

        // A coroutine that ends resumes the one waiting for it at once, as in Unity.
        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            Coroutine waiter = co.m_Waiter;
            co.m_Waiter = null;
            if (waiter != null && !waiter.m_Done && waiter.m_WaitFor == co && Running(waiter))
            {
                Step(waiter);
            }
        }

        private static bool Running(Coroutine co)
        {
            MonoBehaviour owner = co.m_Owner;
            return !owner.m_Destroyed && !owner.m_Dying && owner.m_GameObject.m_InScene
                && owner.m_GameObject.activeInHierarchy;
        }

        // Called each frame after Update.
        internal static void Tick()
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done || co.m_WaitFor != null || Engine.s_FrameIndex <= co.m_WaitFrame)
                {
                    continue;
                }
                if (!Running(co))
                {
                    co.m_Done = true;
                    continue;
                }
                if (Time.time + 0.0001f < co.m_WaitUntil)
                {
                    continue;
                }
                if (co.m_WaitCustom != null)
                {
                    bool keepWaiting;
                    try
                    {
                        keepWaiting = co.m_WaitCustom.keepWaiting;
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        keepWaiting = false;
                    }
                    if (keepWaiting)
                    {
                        continue;
                    }
                }
                Step(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        // Stops one coroutine (by handle or routine) of owner, or all of them when both are null.
        internal static void Stop(MonoBehaviour owner, Coroutine handle, IEnumerator routine)
        {
            foreach (Coroutine co in s_All)
            {
                if (ReferenceEquals(co.m_Owner, owner) && (handle == null || ReferenceEquals(co, handle))
                    && (routine == null || co.m_Routine == routine))
                {
                    co.m_Done = true;
                }
            }
        }
    }
}
