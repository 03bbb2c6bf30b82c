// Stand-in for the Unity engine: AudioClip and AudioSource (playing state over time, no sound output).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        public float volume = 1;
        public bool loop;
        [SerializeField] float m_Pitch = 1;
        bool playing, paused;
        float offset;       // the clip position at `mark`
        double mark;        // unscaled time when playing last (re)started

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        float Now => (float)(Time.unscaledTimeD - mark) * m_Pitch + offset;
        void Rebase() { offset = Raw; mark = Time.unscaledTimeD; }
        float Raw => playing && !paused ? Now : offset;

        public float pitch { get => m_Pitch; set { Rebase(); m_Pitch = value; } }
        public float time
        {
            get { if (m_Clip == null) return 0; float t = Raw; return loop ? t % m_Clip.length : Mathf.Min(t, m_Clip.length); }
            set { offset = value; mark = Time.unscaledTimeD; }
        }
        // Playing until the clip's length has gone by in unscaled time × pitch, unless it loops.
        public bool isPlaying => playing && !paused && m_Clip != null && (loop || Now < m_Clip.length);

        public void Play()
        {
            if (m_Clip == null || !isActiveAndEnabled) return;
            if (playing) offset = 0;   // a fresh source starts where `time` was set
            playing = true; paused = false; mark = Time.unscaledTimeD;
        }
        public void Stop() { playing = paused = false; offset = 0; }
        public void Pause() { if (!isPlaying) return; Rebase(); paused = true; }
        public void UnPause() { if (!paused) return; paused = false; mark = Time.unscaledTimeD; }
        internal override void Toggled(bool on) { if (!on) Stop(); }
    }
}
