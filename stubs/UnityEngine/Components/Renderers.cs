// Stand-in for Unity's SpriteRenderer, MeshRenderer, TrailRenderer and LineRenderer: renderers that
// hold their sprite and colour and draw nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    // The Unity 5 calls the scripts make (SetVertexCount, SetPosition, SetWidth); the line keeps only how
    // many points it has (two when new), to refuse a point beyond them.
    public class LineRenderer : Renderer
    {
        private int m_PointCount = 2;

        public void SetVertexCount(int count)
        {
            m_PointCount = count < 0 ? 0 : count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_PointCount)
            {
                Debug.LogError("LineRenderer.SetPosition: no point " + index + " on a line of " + m_PointCount + " points");
            }
        }

        public void SetWidth(float start, float end)
        {
        }
    }
}
