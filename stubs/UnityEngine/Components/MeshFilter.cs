// Stand-in for Unity's MeshFilter and TextMesh: components that hold a mesh, or a 3D text's text and
// font size; nothing is drawn.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh m_Mesh;

        public Mesh mesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class TextMesh : Component
    {
        private string m_Text = "";
        private int m_FontSize;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // 0 means the font's own size, as in Unity.
        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }
}
