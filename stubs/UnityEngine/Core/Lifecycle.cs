// Stand-in for Unity's script lifecycle: messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy,
// OnMouseUpAsButton, OnApplicationQuit) are found by name on MonoBehaviour subclasses, private ones
// included, and cached per type. An exception thrown by a message is logged and the frame goes on. Awake
// comes when an object is first active in the scene, OnEnable / OnDisable when a script becomes enabled on
// an active object or stops being so, OnDestroy when a woken script is destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // The script's parameterless instance method of that name, its own or a base class's.
        private static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_Methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_Methods[type] = byName;
            }
            MethodInfo found;
            if (byName.TryGetValue(message, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0)
                    {
                        found = m;
                        break;
                    }
                }
            }
            byName[message] = found;
            return found;
        }

        // Sends a message to one script; a returned IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Send(MonoBehaviour script, string message)
        {
            MethodInfo m = FindMessage(script.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(script, null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    script.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Sends whatever Awake / OnEnable / OnDisable the script's state now calls for.
        internal static void Refresh(MonoBehaviour script)
        {
            GameObject go = script.m_GameObject;
            bool objectActive = !script.m_Destroyed && !script.m_Dying && go.m_InScene && go.activeInHierarchy;
            if (objectActive && !script.m_Awoken)
            {
                script.m_Awoken = true;
                Send(script, "Awake");
                objectActive = !script.m_Destroyed && !script.m_Dying && go.m_InScene && go.activeInHierarchy;
            }
            bool live = objectActive && script.m_Enabled;
            if (live != script.m_Live)
            {
                script.m_Live = live;
                Send(script, live ? "OnEnable" : "OnDisable");
            }
            if (!objectActive)
            {
                CoroutineRunner.StopAll(script);
            }
        }

        // After the object's active state in the hierarchy may have changed: this object first, then its
        // children, each object's scripts in order.
        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null && ReferenceEquals(script.m_GameObject, go))
                {
                    Refresh(script);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (ReferenceEquals(child.m_Parent, go.m_Transform))
                {
                    RefreshTree(child.m_GameObject);
                }
            }
        }

        // Destroys a GameObject (with its children) or a component now: OnDisable, OnDestroy, then gone.
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (MonoBehaviour s in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    s.m_Dying = true;
                    scripts.Add(s);
                }
                foreach (MonoBehaviour s in scripts)
                {
                    Refresh(s);
                }
                foreach (MonoBehaviour s in scripts)
                {
                    if (s.m_Awoken)
                    {
                        Send(s, "OnDestroy");
                    }
                }
                go.m_Transform.SetParentInternal(null);
                Engine.s_Roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (component != null && !(component is Transform))
            {
                MonoBehaviour script = component as MonoBehaviour;
                if (script != null)
                {
                    script.m_Dying = true;
                    Refresh(script);
                    if (script.m_Awoken)
                    {
                        Send(script, "OnDestroy");
                    }
                }
                if (component.m_GameObject != null)
                {
                    component.m_GameObject.m_Components.Remove(component);
                }
                component.m_Destroyed = true;
            }
            else if (component == null)
            {
                obj.m_Destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }
    }
}
