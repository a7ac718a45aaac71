// Stand-in for Unity's scene and prefab assets: a reader for their plain text format. A file lists only the
// objects the scripts look up or bind, one per line, two spaces of indent per level (a prefab file has one
// top-level object), tokens separated by spaces, names with spaces quoted. After the name: #Tag, ~ (starts
// inactive), (x,y[,z]) local position, Type (adds a component: the game's global namespace first, then
// UnityEngine, UnityEngine.UI; RectTransform replaces the Transform), Type.member=value (a field or property
// of that component; GameObject.member for the object itself). Values: numbers, true/false, null, "text",
// enum names, (a,b,c[,d]) vectors and colours, @path / @"path with spaces" (an object by path from the
// file's top level: a GameObject, or its component of the member's type), [a,b,...] a List<T> or array. A
// bare word or "text" for an asset-typed member gives a blank asset of that name. Components a
// [RequireComponent] asks for are added when the line lacks them. Empty lines and lines starting with //
// are skipped. Example:
//   World WorldScript WorldScript.starMapContainer=@StarMapContainer
//   Menus RectTransform
//     galaxyChangePanel ~ RectTransform Animator Animator.clips=[galaxy_intro_fade_in_fade_out:4]
//       episode RectTransform Text
// The objects are built outside the scene; @paths are resolved once every object exists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Builds GameObjects from a scene or prefab text file in two passes, with
    /// GameObject.s_Detached raised for the whole read. The first pass walks the lines and keeps a
    /// stack holding the latest object at each depth, so a line indented two spaces deeper is
    /// parented to the object above it. On that pass the name, tag, inactive mark and position are
    /// applied at once, and each component type is added straight away after ResolveType finds it
    /// (results are cached by name). Member assignments are only recorded, together with their
    /// object and that line's components; Apply then runs them in file order once every object
    /// exists, finds the field or writable property, and turns the text into a value with Convert,
    /// which recurses into lists and hands tuples to ConvertTuple. The problems it detects are
    /// thrown as FormatException naming the file and the 1-based line, and ReadPrefab also requires
    /// exactly one top-level object.
    /// </summary>
    internal static class SceneFile
    {
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        private sealed class Assignment
        {
            public GameObject Target;
            public Dictionary<string, Component> Added;
            public string Text;
            public int Line;
        }

        // The top-level objects of a scene file, not yet in the scene and without any message sent.
        internal static List<GameObject> Read(string path)
        {
            List<GameObject> roots = new List<GameObject>();
            List<GameObject> stack = new List<GameObject>();
            List<Assignment> assignments = new List<Assignment>();
            string[] lines = File.ReadAllLines(path);
            GameObject.s_Detached++;
            try
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i].TrimEnd();
                    string content = line.TrimStart(' ');
                    if (content.Length == 0 || content.StartsWith("//"))
                    {
                        continue;
                    }
                    int indent = line.Length - content.Length;
                    if (indent % 2 != 0 || indent / 2 > stack.Count)
                    {
                        throw Error(path, i, "bad indent");
                    }
                    int depth = indent / 2;
                    List<string> tokens = Tokenize(content, path, i);
                    GameObject go = new GameObject(Unquote(tokens[0]));
                    stack.RemoveRange(depth, stack.Count - depth);
                    if (depth == 0)
                    {
                        roots.Add(go);
                    }
                    else
                    {
                        go.m_Transform.SetParentInternal(stack[depth - 1].m_Transform);
                    }
                    stack.Add(go);
                    Dictionary<string, Component> added = new Dictionary<string, Component>();
                    for (int k = 1; k < tokens.Count; k++)
                    {
                        string token = tokens[k];
                        if (token == "~")
                        {
                            go.m_ActiveSelf = false;
                        }
                        else if (token.StartsWith("#"))
                        {
                            go.m_Tag = Unquote(token.Substring(1));
                        }
                        else if (token.StartsWith("("))
                        {
                            go.m_Transform.m_LocalPosition = (Vector3)ConvertTuple(token, typeof(Vector3), path, i);
                        }
                        else if (token.IndexOf('=') > 0 && token.IndexOf('.') > 0 && token.IndexOf('.') < token.IndexOf('='))
                        {
                            assignments.Add(new Assignment { Target = go, Added = added, Text = token, Line = i });
                        }
                        else
                        {
                            Type type = ResolveType(token, path, i);
                            Component c = type == typeof(Transform) ? go.m_Transform : go.AddComponentInternal(type);
                            Cloner.FillSerializedDefaults(c);
                            added[token] = c;
                        }
                    }
                    foreach (Component c in new List<Component>(added.Values))
                    {
                        go.AddRequiredComponents(c.GetType());
                    }
                }
                foreach (Assignment a in assignments)
                {
                    Apply(a, roots, path);
                }
            }
            finally
            {
                GameObject.s_Detached--;
            }
            return roots;
        }

        internal static GameObject ReadPrefab(string path)
        {
            List<GameObject> roots = Read(path);
            if (roots.Count != 1)
            {
                throw new FormatException(path + ": a prefab file needs exactly one top-level object.");
            }
            return roots[0];
        }

        private static Exception Error(string path, int line, string message)
        {
            return new FormatException(path + ":" + (line + 1) + ": " + message);
        }

        // Splits at spaces outside quotes, (...) and [...].
        private static List<string> Tokenize(string text, string path, int line)
        {
            List<string> tokens = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            int nesting = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    current.Append(c);
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        current.Append(text[++i]);
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    continue;
                }
                if (c == ' ' && nesting == 0)
                {
                    if (current.Length > 0)
                    {
                        tokens.Add(current.ToString());
                        current.Clear();
                    }
                    continue;
                }
                if (c == '"')
                {
                    quoted = true;
                }
                else if (c == '(' || c == '[')
                {
                    nesting++;
                }
                else if (c == ')' || c == ']')
                {
                    nesting--;
                }
                current.Append(c);
            }
            if (quoted || nesting != 0)
            {
                throw Error(path, line, "unbalanced quotes or brackets");
            }
            if (current.Length > 0)
            {
                tokens.Add(current.ToString());
            }
            return tokens;
        }

        // Splits a list body at commas outside quotes, (...) and [...].
        private static List<string> SplitTopLevel(string text)
        {
            List<string> parts = new List<string>();
            int nesting = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == '(' || c == '[')
                {
                    nesting++;
                }
                else if (c == ')' || c == ']')
                {
                    nesting--;
                }
                else if (c == ',' && nesting == 0)
                {
                    parts.Add(text.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            string last = text.Substring(start).Trim();
            if (last.Length > 0 || parts.Count > 0)
            {
                parts.Add(last);
            }
            return parts;
        }

        private static string Unquote(string text)
        {
            if (text.Length < 2 || text[0] != '"' || text[text.Length - 1] != '"')
            {
                return text;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < text.Length - 1; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length - 1)
                {
                    c = text[++i];
                    c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        // A component type by simple name: the game's global namespace, then UnityEngine, UnityEngine.UI.
        internal static Type ResolveType(string name, string path, int line)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly asm in Engine.GameAssemblies())
            {
                Type t = asm.GetType(name, false);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    found = t;
                    break;
                }
            }
            Assembly engine = typeof(Object).Assembly;
            found = found ?? engine.GetType("UnityEngine." + name, false) ?? engine.GetType("UnityEngine.UI." + name, false);
            if (found == null || !typeof(Component).IsAssignableFrom(found) || found.IsAbstract)
            {
                throw Error(path, line, "unknown component type '" + name + "'");
            }
            s_Types[name] = found;
            return found;
        }

        private static void Apply(Assignment a, List<GameObject> roots, string path)
        {
            int eq = a.Text.IndexOf('=');
            string left = a.Text.Substring(0, eq);
            int dot = left.IndexOf('.');
            string typeName = left.Substring(0, dot), memberName = left.Substring(dot + 1);
            object target;
            if (typeName == "GameObject")
            {
                target = a.Target;
            }
            else
            {
                Component c;
                if (!a.Added.TryGetValue(typeName, out c))
                {
                    Type type = ResolveType(typeName, path, a.Line);
                    c = a.Target.GetComponent(type);
                    if (c == null)
                    {
                        c = a.Target.AddComponentInternal(type);
                        Cloner.FillSerializedDefaults(c);
                        a.Added[typeName] = c;
                    }
                }
                target = c;
            }
            FieldInfo field = null;
            for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
            {
                field = t.GetField(memberName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly);
            }
            PropertyInfo property = field != null ? null
                : target.GetType().GetProperty(memberName, BindingFlags.Instance | BindingFlags.Public);
            if (field == null && (property == null || !property.CanWrite))
            {
                throw Error(path, a.Line, typeName + " has no member '" + memberName + "'");
            }
            Type memberType = field != null ? field.FieldType : property.PropertyType;
            object value = Convert(a.Text.Substring(eq + 1), memberType, roots, path, a.Line);
            try
            {
                if (field != null)
                {
                    field.SetValue(target, value);
                }
                else
                {
                    property.SetValue(target, value);
                }
            }
            catch (TargetInvocationException e)
            {
                throw Error(path, a.Line, "setting " + left + " failed: " + (e.InnerException ?? e).Message);
            }
        }

        private static object Convert(string text, Type type, List<GameObject> roots, string path, int line)
        {
            text = text.Trim();
            try
            {
                if (text == "null")
                {
                    return null;
                }
                if (text.StartsWith("@"))
                {
                    return ObjectAs(FindPath(Unquote(text.Substring(1)), roots, path, line), type, path, line);
                }
                if (text.StartsWith("["))
                {
                    Type element = type.IsArray ? type.GetElementType()
                        : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                    if (element == null || !text.EndsWith("]"))
                    {
                        throw Error(path, line, "a list value needs a List<T> or array member");
                    }
                    List<string> items = SplitTopLevel(text.Substring(1, text.Length - 2));
                    IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++)
                    {
                        object item = Convert(items[i], element, roots, path, line);
                        if (type.IsArray)
                        {
                            list[i] = item;
                        }
                        else
                        {
                            list.Add(item);
                        }
                    }
                    return list;
                }
                if (text.StartsWith("("))
                {
                    return ConvertTuple(text, type, path, line);
                }
                string word = Unquote(text);
                if (type == typeof(string) || type == typeof(object))
                {
                    return word;
                }
                if (type == typeof(bool))
                {
                    return bool.Parse(word);
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, word);
                }
                if (typeof(Object).IsAssignableFrom(type))
                {
                    Object asset = Resources.Placeholder(type, word);
                    if (asset == null)
                    {
                        throw Error(path, line, "can't make a blank " + type.Name);
                    }
                    return asset;
                }
                Type numeric = Nullable.GetUnderlyingType(type) ?? type;
                return System.Convert.ChangeType(double.Parse(word, CultureInfo.InvariantCulture), numeric, CultureInfo.InvariantCulture);
            }
            catch (FormatException e)
            {
                if (e.Message.StartsWith(path))
                {
                    throw;
                }
                throw Error(path, line, "bad value '" + text + "' for " + type.Name + ": " + e.Message);
            }
            catch (ArgumentException e)
            {
                throw Error(path, line, "bad value '" + text + "' for " + type.Name + ": " + e.Message);
            }
        }

        // (a,b[,c[,d]]) into a struct with float (or byte) fields x,y,z,w or r,g,b,a.
        private static object ConvertTuple(string text, Type type, string path, int line)
        {
            if (!text.EndsWith(")"))
            {
                throw Error(path, line, "bad tuple '" + text + "'");
            }
            List<string> parts = SplitTopLevel(text.Substring(1, text.Length - 2));
            object boxed = Activator.CreateInstance(type);
            string[] names = type.GetField("r") != null ? new[] { "r", "g", "b", "a" } : new[] { "x", "y", "z", "w" };
            if (names[0] == "r" && parts.Count == 3)
            {
                FieldInfo alpha = type.GetField("a");
                alpha.SetValue(boxed, System.Convert.ChangeType(alpha.FieldType == typeof(byte) ? 255 : 1, alpha.FieldType));
            }
            for (int i = 0; i < parts.Count; i++)
            {
                FieldInfo f = i < names.Length ? type.GetField(names[i]) : null;
                if (f == null)
                {
                    throw Error(path, line, "too many values in '" + text + "' for " + type.Name);
                }
                f.SetValue(boxed, System.Convert.ChangeType(double.Parse(parts[i], CultureInfo.InvariantCulture),
                    f.FieldType, CultureInfo.InvariantCulture));
            }
            return boxed;
        }

        private static GameObject FindPath(string objectPath, List<GameObject> roots, string path, int line)
        {
            string[] parts = objectPath.Split('/');
            Transform found = null;
            foreach (GameObject root in roots)
            {
                if (root.name == parts[0])
                {
                    found = root.m_Transform;
                    break;
                }
            }
            for (int i = 1; i < parts.Length && found != null; i++)
            {
                found = found.Find(parts[i]);
            }
            if (found == null)
            {
                throw Error(path, line, "no object at @" + objectPath);
            }
            return found.m_GameObject;
        }

        private static object ObjectAs(GameObject go, Type type, string path, int line)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                Component c = go.GetComponent(type);
                if (c == null)
                {
                    throw Error(path, line, go.name + " has no " + type.Name);
                }
                return c;
            }
            throw Error(path, line, "an object path can't fill a " + type.Name);
        }
    }
}
