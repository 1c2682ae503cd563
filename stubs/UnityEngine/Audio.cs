// Part of the Unity engine stand-in: audio clips and sources (no sound device).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        float m_Volume = 1f;

        [SerializeField]
        bool m_Mute;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        // Nothing to play on: there is no sound device.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
