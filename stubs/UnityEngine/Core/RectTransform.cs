// Stand-in for Unity's UnityEngine.RectTransform: a Transform with the anchors and rectangle the game
// gives UI panels. There is no canvas layout: the anchors are only held, anchoredPosition is the local
// position's x/y, the rectangle has its pivot at its centre, and the offsets are its lower-left and
// upper-right corners relative to the anchored position's origin. The game sets both offsets of a panel,
// which places and sizes it whatever its size was before; a new rectangle has no size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_Size;

        public Vector2 anchorMin;
        public Vector2 anchorMax;

        public Vector2 pivot
        {
            get { return new Vector2(0.5f, 0.5f); }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
            set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        // Moving one corner keeps the other where it is.
        public Vector2 offsetMin
        {
            get { return anchoredPosition - HalfSize(); }
            set { SetCorners(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + HalfSize(); }
            set { SetCorners(offsetMin, value); }
        }

        private Vector2 HalfSize()
        {
            return new Vector2(0.5f * m_Size.x, 0.5f * m_Size.y);
        }

        private void SetCorners(Vector2 lowerLeft, Vector2 upperRight)
        {
            m_Size = upperRight - lowerLeft;
            anchoredPosition = lowerLeft + HalfSize();
        }

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector2 half = HalfSize();
            corners[0] = TransformPoint(new Vector3(-half.x, -half.y, 0f));
            corners[1] = TransformPoint(new Vector3(-half.x, half.y, 0f));
            corners[2] = TransformPoint(new Vector3(half.x, half.y, 0f));
            corners[3] = TransformPoint(new Vector3(half.x, -half.y, 0f));
        }

        internal void CopyRectFrom(RectTransform other)
        {
            anchorMin = other.anchorMin;
            anchorMax = other.anchorMax;
            m_Size = other.m_Size;
        }
    }
}
