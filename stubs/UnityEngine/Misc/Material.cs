// Stand-in for Unity's UnityEngine.Material and MaterialPropertyBlock: a material holds its shader and
// colour and takes shader properties without keeping them; a block holds its float properties. Nothing
// is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Color m_Color = Color.white;

        public Shader shader { get; set; }

        // White when never set.
        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public void SetFloat(string propertyName, float value)
        {
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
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
