// Stand-in for UnityEngine.AudioSource: no sound is made; it holds its clip, volume and whether it plays, and a
// clip that does not loop stops after its length in game time. AudioListener: a plain component.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public bool isPlaying => m_Playing && (loop || clip == null || Time.time - m_StartedAt < clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)));
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        bool m_Playing; float m_StartedAt;
        /// <summary>The clips started with PlayOneShot, newest last.</summary>
        public System.Collections.Generic.List<AudioClip> OneShots { get; } = new System.Collections.Generic.List<AudioClip>();
        public void Play() { m_Playing = true; m_StartedAt = Time.time; }
        /// <summary>
        /// Each of these three delayed starts begins playing at once; Unity waits for the delay or
        /// time given.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayScheduled(double time) => Play();
        public void PlayOneShot(AudioClip clip) => OneShots.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => OneShots.Add(clip);
        public void Stop() => m_Playing = false;
        public void Pause() => m_Playing = false;
        /// <summary>
        /// The time spent paused counts toward the clip's length, because the start time is kept.
        /// Unity resumes from where the clip was paused.
        /// </summary>
        public void UnPause() => m_Playing = true;
    }
    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; set; } }
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> m_Params = new System.Collections.Generic.Dictionary<string, float>();
        public bool SetFloat(string name, float value) { m_Params[name] = value; return true; }
        public bool GetFloat(string name, out float value) => m_Params.TryGetValue(name, out value);
        public AudioMixerSnapshot FindSnapshot(string name) => new AudioMixerSnapshot { name = name, audioMixer = this };
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => new[] { new AudioMixerGroup { name = subPath, audioMixer = this } };
        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }
        /// <summary>
        /// The first snapshot is taken whole and the weights and time are ignored. Unity blends the
        /// snapshots by weight.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { if (snapshots.Length > 0) CurrentSnapshot = snapshots[0]; }
    }
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }
        public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.CurrentSnapshot = this; }
    }
}
