// Stand-in for Unity's Instantiate (Object.Instantiate): a deep copy of a GameObject tree with new
// components whose serialized fields are copied, as the game's scripts expect of a copy. Project types: public or
// [SerializeField] instance fields that are not [NonSerialized] or readonly; stand-in engine/UI types (this
// assembly): all their instance fields but [NonSerialized] and readonly ones. References to objects inside
// the copied tree point to the copies (also inside copied List<T> and arrays); UnityEvent fields keep the
// fresh event the copy's constructor made (runtime listeners are not copied); fields of other types
// (dictionaries, delegates, ...) keep their constructor/initializer value. The copy is a scene root named
// "<name>(Clone)", active if the original's activeSelf is; Awake / OnEnable run on it at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Keep = new object();
        private static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>> s_Plans =
            new Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>>();

        internal static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).m_GameObject;
            }
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            GameObject.s_Detached++;
            try
            {
                copy = CopyTree(source, null, map);
                Transform st = source.m_Transform, ct = copy.m_Transform;
                ct.m_LocalPosition = st.position;
                ct.m_LocalRotation = st.rotation;
                ct.m_LocalScale = st.lossyScale;
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
            }
            finally
            {
                GameObject.s_Detached--;
            }
            copy.name = source.name + "(Clone)";
            Engine.Attach(copy);
            Lifecycle.RefreshTree(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_Tag = source.m_Tag;
            go.layer = source.layer;
            map[source] = go;
            Transform st = source.m_Transform;
            if (st is RectTransform)
            {
                go.AddComponentInternal(typeof(RectTransform));
                ((RectTransform)go.m_Transform).CopyRectFrom((RectTransform)st);
            }
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            if (parent != null)
            {
                t.SetParentInternal(parent.m_Transform);
            }
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    Component cc = go.AddComponentInternal(c.GetType());
                    if (c is Behaviour)
                    {
                        ((Behaviour)cc).m_Enabled = ((Behaviour)c).m_Enabled;
                    }
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                CopyTree(child.m_GameObject, go, map);
            }
            return go;
        }

        // The fields of type that the copy carries over: (field, declared by a project type).
        private static List<KeyValuePair<FieldInfo, bool>> Plan(Type type)
        {
            List<KeyValuePair<FieldInfo, bool>> plan;
            if (s_Plans.TryGetValue(type, out plan))
            {
                return plan;
            }
            plan = new List<KeyValuePair<FieldInfo, bool>>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform) && t != typeof(RectTransform);
                t = t.BaseType)
            {
                bool project = t.Assembly != typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)
                        || (project && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    plan.Add(new KeyValuePair<FieldInfo, bool>(f, project));
                }
            }
            s_Plans[type] = plan;
            return plan;
        }

        // No serialized field of the game's plain classes leads back to its own class, so this ends.
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<FieldInfo, bool> entry in Plan(source.GetType()))
            {
                object value = CopyValue(entry.Key.GetValue(source), entry.Key.FieldType, map, entry.Value);
                if (value != Keep)
                {
                    entry.Key.SetValue(target, value);
                }
            }
        }

        // A serialized string, list, array or plain serializable object field of a project script is never
        // null in Unity (the game's scripts rely on it): a null one gets an empty one, here for the scripts
        // the scene reader creates as for copies.
        internal static void FillSerializedDefaults(Component component)
        {
            foreach (KeyValuePair<FieldInfo, bool> entry in Plan(component.GetType()))
            {
                if (entry.Value && entry.Key.GetValue(component) == null)
                {
                    object value = CopyValue(null, entry.Key.FieldType, null, true);
                    if (value != Keep && value != null)
                    {
                        entry.Key.SetValue(component, value);
                    }
                }
            }
        }

        private static bool IsUnityEvent(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.ListenerList<>))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition
                && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type)
                && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static bool IsCopyable(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) || type.IsValueType || type == typeof(string)
                || IsPlainSerializable(type);
        }

        private static Type ListElementType(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                ? type.GetGenericArguments()[0] : null;
        }

        // The copy of one field value, or Keep when the copy keeps its own constructor's value.
        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool project)
        {
            if (IsUnityEvent(type))
            {
                return Keep;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                Object mapped;
                return !ReferenceEquals(o, null) && map != null && map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (type.IsValueType)
            {
                return value;
            }
            if (type == typeof(string))
            {
                return value == null && project ? "" : value;
            }
            Type element = type.IsArray && type.GetArrayRank() == 1 ? type.GetElementType() : ListElementType(type);
            if (element != null)
            {
                if (!IsCopyable(element) || IsUnityEvent(element))
                {
                    return Keep;
                }
                if (value == null)
                {
                    return project ? (type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type)) : null;
                }
                IList source = (IList)value;
                IList copy = type.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < source.Count; i++)
                {
                    object item = CopyValue(source[i], element, map, project);
                    if (type.IsArray)
                    {
                        copy[i] = item;
                    }
                    else
                    {
                        copy.Add(item);
                    }
                }
                return copy;
            }
            if (IsPlainSerializable(type))
            {
                if (value == null && !project)
                {
                    return null;
                }
                object copy;
                try
                {
                    copy = Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    copy = RuntimeHelpers.GetUninitializedObject(type);
                }
                if (value != null)
                {
                    CopyFields(value, copy, map);
                }
                return copy;
            }
            return Keep;
        }
    }
}
