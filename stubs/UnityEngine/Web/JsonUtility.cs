// Stand-in for Unity's JsonUtility: Unity's serializer rules on JSON text. Serialized: public fields and
// [SerializeField] private fields (not [NonSerialized], static or readonly) of primitive, string, enum
// (as its number), [Serializable] class/struct, and arrays / List<T> of those; properties are ignored.
// Reading ignores unknown keys and keeps fields the text does not name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Converts objects to and from JSON text by reflection, using only the fields that Fields
    /// picks. ToJson hands the object to WriteObject, which writes each field through WriteValue,
    /// and WriteValue recurses into arrays, lists and nested objects while passing a depth count
    /// down. FromJson parses the whole text with System.Text.Json and clones the root so it
    /// outlives the parsed document. It then builds the target with Create and lets Fill match JSON
    /// keys to field names, with Read converting each value and recursing into nested objects and
    /// arrays.
    /// </summary>
    public static class JsonUtility
    {
        // Objects nested deeper than this are written as {}, so that a class holding a field of its own type ends.
        private const int MaxNesting = 10;
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        // "" for null.
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        // null for null or "" (a blank line read back); an ArgumentException for text that is not one JSON object.
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            JsonElement root;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    root = document.RootElement.Clone();
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JsonUtility stand-in: not JSON text (" + e.Message + ")");
            }
            if (root.ValueKind != JsonValueKind.Object)
            {
                throw new ArgumentException("JsonUtility stand-in: the text is a JSON " + root.ValueKind + ", not an object");
            }
            return Fill(Create(type), root);
        }

        // The serialized fields of a type: those of its base classes first, each class's in declaration order.
        private static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                int at = 0;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                    {
                        fields.Insert(at++, f);
                    }
                }
            }
            return fields;
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        private static object Create(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            string separator = "";
            foreach (FieldInfo f in depth > MaxNesting ? new List<FieldInfo>() : Fields(obj.GetType()))
            {
                sb.Append(separator);
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
                separator = ",";
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float) || type == typeof(double))
            {
                string text = type == typeof(float) ? ((float)value).ToString("R", Invariant) : ((double)value).ToString("R", Invariant);
                sb.Append(text).Append(text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? ".0" : "");
            }
            else if (type.IsEnum || type == typeof(char))
            {
                sb.Append(Convert.ToInt64(value, Invariant));
            }
            else if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, Invariant));
            }
            else if (type.IsArray || IsList(type))
            {
                IList items = (IList)value ?? new object[0];
                sb.Append('[');
                for (int i = 0; i < items.Count; i++)
                {
                    sb.Append(i == 0 ? "" : ",");
                    WriteValue(sb, items[i], ElementType(type), depth + 1);
                }
                sb.Append(']');
            }
            else
            {
                // A null object field is written as a new object of its type, as if never set.
                WriteObject(sb, value ?? Create(type), depth);
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", Invariant));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        private static object Fill(object target, JsonElement json)
        {
            Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                fields[f.Name] = f;
            }
            foreach (JsonProperty property in json.EnumerateObject())
            {
                FieldInfo f;
                if (fields.TryGetValue(property.Name, out f))
                {
                    f.SetValue(target, Read(property.Value, f.FieldType, f.GetValue(target)));
                }
            }
            return target;
        }

        // The value of a field of the given type from JSON; a value of the wrong kind leaves it as it was.
        private static object Read(JsonElement v, Type type, object current)
        {
            JsonValueKind kind = v.ValueKind;
            if (type == typeof(string))
            {
                return kind == JsonValueKind.String ? v.GetString() : kind == JsonValueKind.Number ? v.GetRawText() : current;
            }
            if (type == typeof(bool))
            {
                return kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false : current;
            }
            if (type.IsEnum || type.IsPrimitive)
            {
                if (kind != JsonValueKind.Number)
                {
                    return current;
                }
                if (type == typeof(float) || type == typeof(double))
                {
                    return Convert.ChangeType(v.GetDouble(), type, Invariant);
                }
                long whole;
                if (!v.TryGetInt64(out whole))
                {
                    whole = (long)v.GetDouble();
                }
                return type.IsEnum ? Enum.ToObject(type, whole) : Convert.ChangeType(whole, type, Invariant);
            }
            if (type.IsArray || IsList(type))
            {
                if (kind != JsonValueKind.Array)
                {
                    return current;
                }
                Type elementType = ElementType(type);
                List<object> items = new List<object>();
                foreach (JsonElement item in v.EnumerateArray())
                {
                    items.Add(Read(item, elementType, elementType == typeof(string) ? "" : elementType.IsValueType ? Create(elementType) : null));
                }
                IList result = type.IsArray ? Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        result[i] = items[i];
                    }
                    else
                    {
                        result.Add(items[i]);
                    }
                }
                return result;
            }
            return kind == JsonValueKind.Object ? Fill(current ?? Create(type), v) : current;
        }
    }
}
