// Stand-in for Unity's plain asset types Texture, Sprite, Font, AudioClip, AnimationClip and RuntimeAnimatorController: blank placeholders (no art, sound or animation data here).
namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture()
        {
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public class Font : Object
    {
        public Font()
        {
        }
    }

    // A placeholder clip holds no samples, so its length is 0 seconds.
    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public float length
        {
            get { return 0f; }
        }
    }

    public class AnimationClip : Object
    {
        public AnimationClip()
        {
        }

        public float length
        {
            get { return 0f; }
        }
    }

    // With no animation data a controller has no clips.
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }

        public AnimationClip[] animationClips
        {
            get { return new AnimationClip[0]; }
        }
    }
}
