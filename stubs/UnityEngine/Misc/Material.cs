// Stand-in for Unity's UnityEngine.Material and MaterialPropertyBlock: they hold shader properties (floats, vectors, colours) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> properties = new Dictionary<string, Vector4>();
        private Color m_Color = Color.white;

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
                m_Color = source.m_Color;
                foreach (KeyValuePair<string, Vector4> pair in source.properties)
                {
                    properties[pair.Key] = pair.Value;
                }
            }
        }

        public Shader shader { get; set; }

        // Unity's Material.color (white when never set).
        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public void SetFloat(string propertyName, float value)
        {
            properties[propertyName] = new Vector4(value, 0f, 0f, 0f);
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            properties[propertyName] = vector;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> properties = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        // Copies this block's values into another (used by renderers to keep their own copy).
        public void CopyTo(MaterialPropertyBlock other)
        {
            other.properties.Clear();
            foreach (KeyValuePair<string, float> pair in properties)
            {
                other.properties[pair.Key] = pair.Value;
            }
        }
    }
}
