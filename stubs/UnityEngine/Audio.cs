// Stand-in for UnityEngine's audio (AudioSource, AudioClip): silent; a source counts as playing for its clip's length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Blank clips last one second.
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        // A looping source plays until stopped; any other stops when its clip has run (unscaled time).
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null)
                {
                    return false;
                }
                if (!loop && Time.unscaledTime - m_StartTime >= clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = clip != null;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
