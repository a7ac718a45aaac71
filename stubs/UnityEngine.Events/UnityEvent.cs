// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityEvent<T>: the listeners the game adds in
// code (the scene adds none). Invoke calls the listeners held when it starts, first added first; an
// exception in a listener goes on to the caller of Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // What both events hold. A copied UI object gets fresh, empty events (see Cloner.cs).
    public abstract class ListenerList<TListener> where TListener : Delegate
    {
        private readonly List<TListener> m_Listeners = new List<TListener>();

        public void AddListener(TListener call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        // A snapshot: a listener may add or remove listeners while the event runs.
        protected TListener[] Listeners()
        {
            return m_Listeners.ToArray();
        }
    }

    public class UnityEvent : ListenerList<Action>
    {
        public void Invoke()
        {
            foreach (Action call in Listeners())
            {
                call();
            }
        }
    }

    public class UnityEvent<T> : ListenerList<Action<T>>
    {
        public void Invoke(T value)
        {
            foreach (Action<T> call in Listeners())
            {
                call(value);
            }
        }
    }
}
