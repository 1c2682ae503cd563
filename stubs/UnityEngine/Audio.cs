// Part of the Unity engine stand-in: audio clips and sources (no sound device; a source records what it played).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Channels;
        int m_Frequency;

        AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }

        public int samples
        {
            get { return m_Samples; }
        }

        public int channels
        {
            get { return m_Channels; }
        }

        public int frequency
        {
            get { return m_Frequency; }
        }

        // In seconds.
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip m_Clip;

        [SerializeField]
        float m_Volume = 1f;

        [SerializeField]
        float m_Pitch = 1f;

        [SerializeField]
        bool m_Mute;

        [SerializeField]
        bool m_Loop;

        bool m_Playing;
        float m_PlayStart;
        AudioClip m_LastPlayed;
        int m_PlayCount;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // True from Play until Stop, or until the clip's length has passed in game time (a looping clip plays on).
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null) return false;
                if (m_Loop) return true;
                float duration = m_Pitch != 0f ? m_Clip.length / Mathf.Abs(m_Pitch) : float.PositiveInfinity;
                return Time.time - m_PlayStart < duration;
            }
        }

        // The stand-in's record: the last clip started by Play or PlayOneShot, and how many were started.
        public AudioClip lastPlayed
        {
            get { return m_LastPlayed; }
        }

        public int playCount
        {
            get { return m_PlayCount; }
        }

        // As Unity, a disabled or inactive source does not play.
        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            m_Playing = true;
            m_PlayStart = Time.time;
            Record(m_Clip);
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            Record(clip);
        }

        void Record(AudioClip clip)
        {
            m_LastPlayed = clip;
            m_PlayCount++;
        }
    }
}
