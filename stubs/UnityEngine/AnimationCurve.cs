// Stand-in for UnityEngine.AnimationCurve and Keyframe: Evaluate interpolates linearly between the keys and holds
// the first and last values outside them (an empty curve gives 0).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set => m_Keys = value.OrderBy(k => k.time).ToArray(); }
        public int length => m_Keys.Length;
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                // Keys are joined by straight lines. Unity follows each key's tangents, so values
                // between keys can differ.
                if (time <= b.time) return b.time > a.time ? Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
