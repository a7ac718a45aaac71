// Stand-in for Unity's UnityEngine.Material and MaterialPropertyBlock: they hold shader properties (floats, vectors, colours) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> properties = new Dictionary<string, Vector4>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // Copies the shader, the properties and the name, as Unity's copy constructor does.
        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                shader = source.shader;
                foreach (KeyValuePair<string, Vector4> pair in source.properties)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
        }

        public Shader shader { get; set; }

        // Unity's Material.color is the "_Color" property (white when never set).
        public Color color
        {
            get { return HasProperty("_Color") ? GetColor("_Color") : Color.white; }
            set { SetColor("_Color", value); }
        }

        public bool HasProperty(string propertyName)
        {
            return properties.ContainsKey(propertyName);
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = new Vector4(value, 0f, 0f, 0f);
        }

        public float GetFloat(string propertyName)
        {
            Vector4 v;
            return properties.TryGetValue(propertyName, out v) ? v.x : 0f;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            properties[propertyName] = vector;
        }

        public Vector4 GetVector(string propertyName)
        {
            Vector4 v;
            return properties.TryGetValue(propertyName, out v) ? v : Vector4.zero;
        }

        public void SetColor(string propertyName, Color color)
        {
            properties[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Vector4 v;
            return properties.TryGetValue(propertyName, out v) ? (Color)v : Color.clear;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Vector4> properties = new Dictionary<string, Vector4>();

        public bool isEmpty
        {
            get { return properties.Count == 0; }
        }

        public void Clear()
        {
            properties.Clear();
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = new Vector4(value, 0f, 0f, 0f);
        }

        public float GetFloat(string name)
        {
            Vector4 v;
            return properties.TryGetValue(name, out v) ? v.x : 0f;
        }

        public void SetVector(string name, Vector4 value)
        {
            properties[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            return properties.TryGetValue(name, out v) ? v : Vector4.zero;
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public Color GetColor(string name)
        {
            Vector4 v;
            return properties.TryGetValue(name, out v) ? (Color)v : Color.clear;
        }

        // Copies this block's values into another (used by renderers to keep their own copy).
        public void CopyTo(MaterialPropertyBlock other)
        {
            other.properties.Clear();
            foreach (KeyValuePair<string, Vector4> pair in properties)
            {
                other.properties[pair.Key] = pair.Value;
            }
        }
    }
}
