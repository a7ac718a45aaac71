// Stand-in for Unity's UnityEngine.Events: UnityAction delegates, UnityEventBase, UnityEvent and
// UnityEvent<T0>. Only runtime listeners exist (no persistent, inspector-set calls). Invoke calls the
// listeners present when it starts, in the order they were added; an exception in a listener goes
// to the caller, as in Unity 5.x.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Created on first use, so a copied event that never got a listener shares nothing.
        private List<Delegate> m_Calls;

        internal void AddCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }

            if (m_Calls == null)
            {
                m_Calls = new List<Delegate>();
            }

            m_Calls.Add(call);
        }

        // Removes every listener with the same target and method, as Unity does.
        internal void RemoveCall(Delegate call)
        {
            if (m_Calls != null && call != null)
            {
                m_Calls.RemoveAll(c => c.Equals(call));
            }
        }

        internal Delegate[] PrepareInvoke()
        {
            return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray();
        }

        public void RemoveAllListeners()
        {
            if (m_Calls != null)
            {
                m_Calls.Clear();
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction)call)();
            }
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
