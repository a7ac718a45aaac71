// Stand-in for Unity's plain asset types Texture, Sprite, Font, AudioClip, AnimationClip and RuntimeAnimatorController: blank placeholders (no art, sound or animation data here; a clip has at most a name and a length).
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // A placeholder clip has no curves; its length in seconds is 0 unless the scene text gives one (Animator.clips).
    public class AnimationClip : Object
    {
        internal float m_Length;

        public float length
        {
            get { return m_Length; }
        }
    }

    // A controller holds only the clips that the scene text names for its Animator; by default none.
    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];

        public AnimationClip[] animationClips
        {
            get { return m_Clips; }
        }
    }
}
