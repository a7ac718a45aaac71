// Stand-in for Unity's UnityEngine.Resources: Load(path) gives the prefab in
// <dataPath>/Resources/<path>.prefab (read once, kept outside the scene; Instantiate copies it). A path
// without a file gives a blank asset of the asked type named after the last path segment (a GameObject
// with a RectTransform for the non-generic Load, whose callers all want a root-only UI panel). Loaded
// assets are cached per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            GameObject prefab = LoadPrefab(path);
            if (prefab != null)
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    return prefab;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return prefab.GetComponent(type);
                }
            }
            return Placeholder(type, path);
        }

        private static GameObject LoadPrefab(string path)
        {
            string key = "prefab:" + path;
            Object cached;
            if (!s_Cache.TryGetValue(key, out cached))
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
                cached = File.Exists(file) ? SceneFile.ReadPrefab(file) : null;
                s_Cache[key] = cached;
            }
            return (GameObject)cached;
        }

        // A blank asset of the given type (an empty UI panel outside the scene for GameObject or Object).
        internal static Object Placeholder(Type type, string path)
        {
            string key = type.FullName + ":" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached))
            {
                return cached;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject.s_Detached++;
                try
                {
                    GameObject panel = new GameObject(name);
                    panel.AddComponentInternal(typeof(RectTransform));
                    cached = panel;
                }
                finally
                {
                    GameObject.s_Detached--;
                }
            }
            else if (!type.IsAbstract && !typeof(Component).IsAssignableFrom(type))
            {
                cached = (Object)Activator.CreateInstance(type, true);
                cached.name = name;
            }
            s_Cache[key] = cached;
            return cached;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}
