// Stand-in for Unity's UnityEngine.AudioSource: holds its clip, volume (0..1), loop, playOnAwake and
// mute settings and its playing state, and records one-shots (the last clip and volume scale, and a
// count). No sound is made; a clip plays until stopped (clips carry no length data).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool m_PlayOnAwake = true;
        private bool m_Mute;
        private bool m_IsPlaying;
        private AudioClip m_LastOneShotClip;
        private float m_LastOneShotVolumeScale;
        private int m_OneShotCount;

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

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        // Not Unity API: what the stand-in records of PlayOneShot calls.
        public AudioClip lastOneShotClip
        {
            get { return m_LastOneShotClip; }
        }

        public float lastOneShotVolumeScale
        {
            get { return m_LastOneShotVolumeScale; }
        }

        public int oneShotCount
        {
            get { return m_OneShotCount; }
        }

        // Restarts the clip (or resumes after Pause); with no clip nothing plays.
        public void Play()
        {
            if (!CanPlay())
            {
                return;
            }
            m_IsPlaying = m_Clip != null;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public void Pause()
        {
            m_IsPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (!CanPlay())
            {
                return;
            }
            m_LastOneShotClip = clip;
            m_LastOneShotVolumeScale = volumeScale;
            m_OneShotCount++;
        }

        private bool CanPlay()
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }
    }
}
