// Stand-in for Unity's UnityEngine.AudioSource: holds its clip, volume (0..1), loop and playOnAwake
// settings and its playing state, and the clip of its last one-shot (the effect the player's `show`
// prints). No sound is made; a clip plays until stopped (clips carry no length data).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool m_PlayOnAwake = true;
        private bool m_IsPlaying;
        private AudioClip m_LastOneShotClip;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        // Not Unity API: the clip of the last PlayOneShot.
        public AudioClip lastOneShotClip
        {
            get { return m_LastOneShotClip; }
        }

        // Restarts the clip; with no clip nothing plays.
        public void Play()
        {
            if (Playable())
            {
                m_IsPlaying = m_Clip != null;
            }
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && Playable())
            {
                m_LastOneShotClip = clip;
            }
        }

        // An inactive or disabled source plays nothing.
        private bool Playable()
        {
            bool playable = enabled && gameObject != null && gameObject.activeInHierarchy;
            if (!playable)
            {
                Debug.LogWarning("AudioSource on an inactive or disabled object: nothing played");
            }
            return playable;
        }
    }
}
