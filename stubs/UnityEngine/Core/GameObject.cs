// Stand-in for Unity's UnityEngine.GameObject: a named object in the scene tree with a Transform (or
// RectTransform) and components, a tag, a layer and an active flag; SetActive and AddComponent send the
// lifecycle messages; Find / FindGameObjectsWithTag see active scene objects only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stores each object's components in a list whose first entry is its Transform, creates them
    /// through CreateComponent so the owner is already set while their constructors run, and
    /// attaches new objects to the scene unless s_Detached is above zero; lookups and AddComponent
    /// follow Unity's except where noted below.
    /// </summary>
    public sealed class GameObject : Object
    {
        // While > 0 new objects are built outside the scene (scene and prefab reader, Instantiate).
        internal static int s_Detached;
        internal static GameObject s_PendingOwner;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal string m_Tag;   // from the scene file's #Tag; none by default

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)CreateComponent(typeof(Transform));
            m_Components.Add(m_Transform);
            if (s_Detached == 0)
            {
                Engine.Attach(this);
            }
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            if (m_InScene)
            {
                Lifecycle.RefreshTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Unity: the object itself is always searched, its children only when active.
        public T GetComponentInChildren<T>()
        {
            List<T> all = new List<T>();
            CollectInChildren(this, false, all);
            return all.Count > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // Depth first, this object first; without includeInactive, inactive objects (and so their
        // subtrees) are skipped.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                CollectInChildren(this, includeInactive, result);
            }
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is T)
                {
                    result.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (includeInactive || child.m_GameObject.m_ActiveSelf)
                {
                    CollectInChildren(child.m_GameObject, includeInactive, result);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake and OnEnable run at once when the object is active in the scene.
        public Component AddComponent(Type componentType)
        {
            AddRequiredComponents(componentType);
            Component c = AddComponentInternal(componentType);
            MonoBehaviour script = c as MonoBehaviour;
            if (script != null && m_InScene)
            {
                Engine.s_Behaviours.Add(script);
                Lifecycle.Refresh(script);
            }
            return c;
        }

        // The components a [RequireComponent] on componentType asks for, when missing (abstract ones can't be made).
        internal void AddRequiredComponents(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!req.required.IsAbstract && GetComponent(req.required) == null)
                {
                    AddComponent(req.required);
                }
            }
        }

        // Adds without messages or registration (reader, Instantiate). A RectTransform replaces the Transform.
        internal Component AddComponentInternal(Type componentType)
        {
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (!(m_Transform is RectTransform))
                {
                    ReplaceTransform((Transform)CreateComponent(componentType));
                }
                return m_Transform;
            }
            Component c = CreateComponent(componentType);
            m_Components.Add(c);
            return c;
        }

        private Component CreateComponent(Type componentType)
        {
            GameObject previous = s_PendingOwner;
            s_PendingOwner = this;
            try
            {
                Component c = (Component)Activator.CreateInstance(componentType, true);
                c.m_GameObject = this;
                return c;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                s_PendingOwner = previous;
            }
        }

        private void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_LocalPosition = old.m_LocalPosition;
            replacement.m_LocalRotation = old.m_LocalRotation;
            replacement.m_LocalScale = old.m_LocalScale;
            replacement.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = replacement;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = replacement;
                replacement.m_Children.Add(child);
            }
            old.m_Children.Clear();
            old.m_Destroyed = true;
            m_Components[0] = replacement;
            m_Transform = replacement;
        }

        // Active scene objects only; "a/b" walks down from an object named a ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllObjects(false))
            {
                if (go.name != path[0] || (rooted && go.m_Transform.m_Parent != null))
                {
                    continue;
                }
                Transform t = go.m_Transform;
                for (int i = 1; i < path.Length && t != null; i++)
                {
                    t = t.Find(path[i]);
                }
                if (t != null && t.m_GameObject.activeInHierarchy)
                {
                    return t.m_GameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, like any tag no active
        /// object carries, whereas Unity throws a UnityException for a tag not defined in its tag
        /// manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in Engine.AllObjects(false))
            {
                if (go.m_Tag == tag)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
