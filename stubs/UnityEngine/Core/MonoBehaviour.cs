// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of the game's scripts. The engine sends it the
// lifecycle messages by name (Lifecycle.cs); it starts coroutines (Coroutines.cs) and has print().
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;      // Awake was sent
        internal bool m_Live;        // OnEnable was sent and OnDisable not since (enabled on an active object)
        internal bool m_Started;     // Start was sent
        internal bool m_Dying;       // being destroyed: OnDisable / OnDestroy are on their way

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || m_Dying || m_GameObject == null || !m_GameObject.m_InScene
                || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name
                    + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        // By name: the method (any access) taking no argument, or one argument that value fits. A method
        // that returns an IEnumerator runs as a coroutine; any other method is simply called.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = null;
            for (Type t = GetType(); t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if ((value == null && ps.Length == 0)
                        || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType
                            : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        method = m;
                        break;
                    }
                }
            }
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on "
                    + GetType().Name + ".");
                return null;
            }
            object result;
            try
            {
                result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            IEnumerator routine = result as IEnumerator;
            return routine == null ? null : StartCoroutine(routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
