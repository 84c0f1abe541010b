// Stand-in for UnityEngine.ParticleSystem: nothing is emitted or drawn; it holds its main-module settings and
// whether it plays. It plays when its object becomes active (playOnAwake) or on Play, with its children; one that
// does not loop stops after its duration of game time.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component, Engine.IActivation
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxGradient m_StartColor = Color.white;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [NonSerialized] bool m_Playing, m_Active;
        [NonSerialized] float m_StartedAt;

        public MainModule main => new MainModule(this);
        /// <summary>
        /// A system that does not loop counts as playing for exactly its duration here. In Unity it
        /// stays playing until its last particles have died, which can be up to their lifetime
        /// later.
        /// </summary>
        public bool isPlaying => m_Playing && gameObject.activeInHierarchy && (m_Loop || Time.time - m_StartedAt < m_Duration);
        public bool isStopped => !isPlaying;

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.Begin(); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var ps in Systems(withChildren)) ps.m_Playing = false; }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        void Begin()
        {
            if (!gameObject.activeInHierarchy || isPlaying) return;
            m_Playing = true;
            m_StartedAt = Time.time;
        }
        void Engine.IActivation.ActiveChanged(bool active)
        {
            if (active == m_Active) return;
            m_Active = active;
            if (!active) m_Playing = false;
            else if (m_PlayOnAwake) Begin();
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public float constantMin, constantMax;
            public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
            public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public class ParticleSystemRenderer : Renderer { }
}
