// Stand-in for Unity's UnityEngine.ParticleSystem: holds its playing state (no particles, no
// duration data, so it plays until stopped).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_IsPlaying;

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        public void Play(bool withChildren = true)
        {
            m_IsPlaying = true;
        }

        public void Stop(bool withChildren = true)
        {
            m_IsPlaying = false;
        }
    }
}
