// Stand-in for Unity's UnityEngine.Material and MaterialPropertyBlock: a material holds its shader and
// colour and takes shader properties without keeping them, as a property block does. Nothing is drawn.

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

    // The game fills blocks for renderers to draw with; nothing reads them back here.
    public sealed class MaterialPropertyBlock
    {
        public void SetFloat(string name, float value)
        {
        }
    }
}
