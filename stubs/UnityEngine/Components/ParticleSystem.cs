// Stand-in for Unity's UnityEngine.ParticleSystem: there are no particles, so Play has nothing to do.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
