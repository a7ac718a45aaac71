// Stand-in for Unity's SpriteRenderer, MeshRenderer, TrailRenderer and LineRenderer: renderers that
// hold their sprite, colour, line points and widths and draw nothing.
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

    // Unity 5.x API (SetVertexCount / SetWidth). A new line has two points, (0,0,0) and (0,0,1),
    // and width 1 at both ends, as in Unity.
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };
        private float m_StartWidth = 1f;
        private float m_EndWidth = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { SetVertexCount(value); }
        }

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        // Keeps the existing points; new ones start at (0,0,0).
        public void SetVertexCount(int count)
        {
            if (count < 0)
            {
                count = 0;
            }
            Vector3[] positions = new Vector3[count];
            for (int i = 0; i < count && i < m_Positions.Length; i++)
            {
                positions[i] = m_Positions[i];
            }
            m_Positions = positions;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return new Vector3(0f, 0f, 0f);
            }
            return m_Positions[index];
        }

        public void SetWidth(float start, float end)
        {
            m_StartWidth = start;
            m_EndWidth = end;
        }
    }
}
