// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a component knows its GameObject and
// forwards the component lookups to it; a Behaviour has an enabled flag, and enabling or disabling a
// MonoBehaviour on an active object sends OnEnable / OnDisable.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public Component()
        {
            // Set by GameObject.AddComponent while it creates the component, so constructors can see it.
            m_GameObject = GameObject.s_PendingOwner;
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.transform; }
        }

        // Unity: a component's name is its GameObject's name.
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour script = this as MonoBehaviour;
                if (script != null)
                {
                    Lifecycle.Refresh(script);
                }
            }
        }
    }
}
