// Stand-in for Unity's UnityEngine.Camera: holds its viewport rect, depth, culling mask, clear flags and
// background colour, and maps world points to viewport and screen points as an orthographic camera
// looking along +z from its transform's position (rotation is not applied) and showing 10 world units
// from the bottom to the top of its viewport. Nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Half the view's height in world units (the scene sets no camera size).
        private const float HalfHeight = 5f;

        private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        private float m_Depth;
        private int m_CullingMask;
        private CameraClearFlags m_ClearFlags;
        private Color m_BackgroundColor;

        // Normalized viewport rect on the screen (0..1).
        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public float depth
        {
            get { return m_Depth; }
            set { m_Depth = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        // (0,0) is the bottom left of the camera's view, (1,1) the top right; z is the distance in
        // front of the camera in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float pixelsHigh = Screen.height * m_Rect.height;
            float halfWidth = pixelsHigh > 0f ? HalfHeight * Screen.width * m_Rect.width / pixelsHigh : HalfHeight;
            float x = halfWidth != 0f ? 0.5f + (position.x - eye.x) / (2f * halfWidth) : 0.5f;
            return new Vector3(x, 0.5f + (position.y - eye.y) / (2f * HalfHeight), position.z - eye.z);
        }

        // Pixels from the bottom left of the screen; z as for the viewport point.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            float x = (m_Rect.x + viewport.x * m_Rect.width) * Screen.width;
            float y = (m_Rect.y + viewport.y * m_Rect.height) * Screen.height;
            return new Vector3(x, y, viewport.z);
        }
    }
}
