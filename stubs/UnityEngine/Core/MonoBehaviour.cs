// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of the game's scripts. The engine sends it the
// lifecycle messages by name (Lifecycle.cs); it starts coroutines (Coroutines.cs) and has print().
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;      // Awake was sent
        internal bool m_Live;        // OnEnable was sent and OnDisable not since (enabled on an active object)
        internal bool m_Started;     // Start was sent
        internal bool m_Dying;       // being destroyed: OnDisable / OnDestroy are on their way

        // A script whose object is not active in the scene runs no coroutine: the call is logged and dropped.
        public void StartCoroutine(IEnumerator routine)
        {
            if (m_Destroyed || m_Dying || m_GameObject == null || !m_GameObject.m_InScene
                || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on " + GetType().Name + " of '" + name
                    + "': its object is not active in the scene, so the coroutine does not run.");
                return;
            }
            CoroutineRunner.Start(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
