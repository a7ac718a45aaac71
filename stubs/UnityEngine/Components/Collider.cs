// Stand-in for Unity's UnityEngine.Collider and BoxCollider: an enabled flag, and a box's centre and
// size in local space (Unity's defaults), for the engine's stand-in of a click raycast. No physics.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = new Vector3(0f, 0f, 0f);
        private Vector3 m_Size = new Vector3(1f, 1f, 1f);

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }
}
