// Stand-in for Unity's UnityEngine.Collider and BoxCollider: an enabled flag, read by the engine's
// stand-in of a click raycast. No physics.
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
    }
}
