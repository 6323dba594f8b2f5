// Stand-in for the Unity engine: silent audio. Clips are blank placeholders with a length; a source plays in
// unscaled time until its clip's length has passed (never, when looping).
namespace UnityEngine
{
    /// <summary>
    /// AudioClip.Create ignores channels and stream and keeps only the length in seconds, samples
    /// divided by frequency; for example, 44100 samples at 44100 Hz give 1.
    /// </summary>
    public class AudioClip : Object
    {
        float m_Length;

        internal float length { get { return m_Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = (float)lengthSamples / frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        float m_Played;
        float m_ResumedAt = -1;

        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        /// <summary>
        /// playOnAwake is only stored and nothing here starts playback on awake, unlike Unity,
        /// where an enabled source with this set and a clip starts playing when it wakes.
        /// </summary>
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }

        public AudioClip clip
        {
            get { return m_Clip; }
            set { Stop(); m_Clip = value; }
        }

        float Played { get { return m_Played + (m_ResumedAt >= 0 ? Time.realtimeSinceStartup - m_ResumedAt : 0); } }

        public bool isPlaying { get { return m_ResumedAt >= 0 && m_Clip != null && (m_Loop || Played < m_Clip.length); } }

        /// <summary>Resumes after Pause; otherwise starts from the beginning.</summary>
        public void Play()
        {
            if (m_ResumedAt >= 0) m_Played = 0;
            m_ResumedAt = Time.realtimeSinceStartup;
        }

        public void Pause()
        {
            m_Played = Played;
            m_ResumedAt = -1;
        }

        public void Stop()
        {
            m_Played = 0;
            m_ResumedAt = -1;
        }

        /// <summary>A temporary object plays the clip and goes when it ends.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            go.AddComponent<OneShotAudio>();
        }
    }

    class OneShotAudio : MonoBehaviour
    {
        void Update()
        {
            if (!GetComponent<AudioSource>().isPlaying) Destroy(gameObject);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
