// Stand-in for the Unity engine's built-in audio (AudioClip, AudioSource, AudioListener): inert, nothing is heard;
// a source keeps its settings and the last clip it was told to play.
namespace UnityEngine
{
    public enum AudioVelocityUpdateMode { Auto }
    public enum AudioRolloffMode { Logarithmic }

    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples, m_Frequency = 44100;

        AudioClip() { }

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int frequency => m_Frequency;
    }

    /// <summary>No time passes in sound: the playback position stays where it is set.</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_audioClip;
        [SerializeField] float m_Volume = 1f, m_Pitch = 1f, m_PanStereo, m_SpatialBlend, m_ReverbZoneMix = 1f, m_DopplerLevel = 1f,
            m_Spread, m_MinDistance = 1f, m_MaxDistance = 500f;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true, m_Mute, m_IgnoreListenerVolume, m_IgnoreListenerPause, m_Spatialize,
            m_SpatializePostEffects, m_BypassEffects, m_BypassListenerEffects, m_BypassReverbZones;
        [SerializeField] int m_Priority = 128;
        [SerializeField] AudioVelocityUpdateMode m_VelocityUpdateMode;
        [SerializeField] AudioRolloffMode m_RolloffMode;
        float position;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        /// <summary>time and timeSamples are one playback position (seconds / samples of the clip); without a clip both are 0.</summary>
        public float time { get => m_audioClip != null ? position : 0f; set { if (m_audioClip != null) position = Mathf.Clamp(value, 0f, m_audioClip.length); } }
        public int timeSamples
        {
            get => m_audioClip != null ? (int)(position * m_audioClip.frequency) : 0;
            set { if (m_audioClip != null && m_audioClip.frequency > 0) time = (float)value / m_audioClip.frequency; }
        }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool ignoreListenerVolume { get => m_IgnoreListenerVolume; set => m_IgnoreListenerVolume = value; }
        public bool ignoreListenerPause { get => m_IgnoreListenerPause; set => m_IgnoreListenerPause = value; }
        public AudioVelocityUpdateMode velocityUpdateMode { get => m_VelocityUpdateMode; set => m_VelocityUpdateMode = value; }
        public float panStereo { get => m_PanStereo; set => m_PanStereo = Mathf.Clamp(value, -1f, 1f); }
        public float spatialBlend { get => m_SpatialBlend; set => m_SpatialBlend = Mathf.Clamp01(value); }
        public bool spatialize { get => m_Spatialize; set => m_Spatialize = value; }
        public bool spatializePostEffects { get => m_SpatializePostEffects; set => m_SpatializePostEffects = value; }
        public float reverbZoneMix { get => m_ReverbZoneMix; set => m_ReverbZoneMix = Mathf.Clamp(value, 0f, 1.1f); }
        public bool bypassEffects { get => m_BypassEffects; set => m_BypassEffects = value; }
        public bool bypassListenerEffects { get => m_BypassListenerEffects; set => m_BypassListenerEffects = value; }
        public bool bypassReverbZones { get => m_BypassReverbZones; set => m_BypassReverbZones = value; }
        public float dopplerLevel { get => m_DopplerLevel; set => m_DopplerLevel = Mathf.Clamp(value, 0f, 5f); }
        public float spread { get => m_Spread; set => m_Spread = Mathf.Clamp(value, 0f, 360f); }
        public int priority { get => m_Priority; set => m_Priority = Mathf.Clamp(value, 0, 256); }
        public float minDistance { get => m_MinDistance; set => m_MinDistance = Mathf.Max(0f, value); }
        public float maxDistance { get => m_MaxDistance; set => m_MaxDistance = Mathf.Max(0f, value); }
        public AudioRolloffMode rolloffMode { get => m_RolloffMode; set => m_RolloffMode = value; }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// This does nothing here, unlike Unity, where the clip plays once at the source's volume
        /// scaled by volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
