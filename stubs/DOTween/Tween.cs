// Stand-in for DOTween (DG.Tweening): a small tween engine on the engine's frame loop. Every live tween advances by
// Time.deltaTime (or unscaled time) each frame, with delay, ease, loops, From, relative values, sequences and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        /// <summary>
        /// DOTween's Flash, InFlash, OutFlash and InOutFlash eases and its internal members do not
        /// exist in this enum, and Evaluate depends on every member from InSine onward coming in
        /// groups of In, Out, InOut.
        /// </summary>
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    /// <summary>
    /// Only None exists here, while DOTween's ScrambleMode also offers character sets such as All,
    /// Uppercase, Lowercase and Numerals.
    /// </summary>
    public enum ScrambleMode { None }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    public abstract class Tween
    {
        internal object m_Target, m_Id;
        internal float m_Delay, m_Duration, m_Time;
        internal int m_Loops = 1, m_CompletedLoops;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal Func<float, float> m_CustomEase;
        internal bool m_Relative, m_From, m_AutoKill = true, m_Unscaled, m_Playing = true, m_Started, m_Done, m_InSequence;
        internal TweenCallback m_OnStart, m_OnUpdate, m_OnStepComplete, m_OnComplete, m_OnKill;
        public bool active { get; internal set; } = true;
        public object target { get => m_Target; set => m_Target = value; }

        protected Tween() { DOTween.s_Tweens.Add(this); }

        internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Delay + m_Duration * m_Loops;
        /// <summary>Captures the start and end values when the tween starts.</summary>
        internal virtual void Init() { }
        /// <summary>Sets the tweened value at eased progress e of the given loop.</summary>
        internal abstract void Apply(float e, int loop);

        /// <summary>Moves the tween to a time (delay included), applying its value and firing the callbacks crossed.</summary>
        internal void Goto(float time)
        {
            time = time > FullDuration - 0.0001f ? FullDuration : Mathf.Max(time, 0f);
            m_Time = time;
            if (!m_Started && time < m_Delay - 0.0001f) return;
            if (!m_Started) { m_Started = true; Init(); m_OnStart?.Invoke(); }
            float t = Mathf.Max(0f, time - m_Delay), frac = 1f;
            int loop = Math.Max(m_Loops, 1) - 1, completed = Math.Max(m_Loops, 1);
            if (m_Duration > 0 && (m_Loops < 0 || t < m_Duration * m_Loops))
            {
                loop = completed = (int)(t / m_Duration);
                frac = t / m_Duration - loop;
            }
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            Apply(m_CustomEase != null ? m_CustomEase(frac) : Evaluate(m_Ease, frac), loop);
            m_OnUpdate?.Invoke();
            if (completed > m_CompletedLoops) m_OnStepComplete?.Invoke();
            m_CompletedLoops = completed;
            if (time < FullDuration) { m_Done = false; return; }
            if (m_Done) return;
            m_Done = true;
            m_OnComplete?.Invoke();
            if (m_AutoKill && !m_InSequence) Kill();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Linear) return t;
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1f - In(family, 1f - t);
            return t < 0.5f ? In(family, 2f * t) / 2f : 0.5f + (1f - In(family, 2f - 2f * t)) / 2f;
        }
        // The ease-in curve of each family (Sine, Quad, Cubic, Quart, Quint, Expo, Circ, Elastic, Back, Bounce).
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
                case 7: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * 2f * Mathf.PI / 3f);
                case 8: return 2.70158f * t * t * t - 1.70158f * t * t;
                case 9: return 1f - OutBounce(1f - t);
                default: return Mathf.Pow(t, family + 1);
            }
        }
        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        public void Restart(bool includeDelay = true) { Rewind(includeDelay); m_Playing = true; }
        public void Rewind(bool includeDelay = true)
        {
            m_Playing = false;
            if (m_Started) Goto(includeDelay ? 0f : m_Delay);
            m_Time = includeDelay ? 0f : m_Delay;
            m_Done = false; m_CompletedLoops = 0;
        }
        /// <summary>
        /// withCallbacks is ignored. Completing a sequence here moves through its children, so
        /// callbacks added with InsertCallback or AppendCallback fire either way, whereas DOTween
        /// fires a sequence's inserted callbacks only when withCallbacks is true. OnUpdate,
        /// OnStepComplete and OnComplete of the tween itself also fire through Goto.
        /// </summary>
        public void Complete(bool withCallbacks = false)
        {
            if (active && m_Loops >= 0) Goto(FullDuration);
        }
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            DOTween.s_Tweens.Remove(this);
            Killed();
            m_OnKill?.Invoke();
        }
        internal virtual void Killed() { }
        public bool IsActive() => active;
        public bool IsPlaying() => active && m_Playing && !m_Done;
        public bool IsComplete() => m_Done;
        public float Duration(bool includeLoops = true) => includeLoops ? (m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops) : m_Duration;
        public CustomYieldInstruction WaitForCompletion() => new WaitWhile(() => active && !m_Done);
    }

    /// <summary>A tween of one value: Init captures the start and end, Apply sets the value at a progress.</summary>
    public class Tweener : Tween
    {
        internal Action<Tweener> m_Init;
        internal Action<float> m_Apply;
        internal bool m_Inited, m_ClosePath;

        internal override void Init() { if (!m_Inited) { m_Inited = true; m_Init(this); } }
        internal override void Apply(float e, int loop) => m_Apply((m_LoopType == LoopType.Incremental ? loop : 0) + e);

        /// <summary>A tween from the value's current one to end (or from end back to the current one when From).</summary>
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            T from = default, to = default;
            return new Tweener
            {
                m_Target = target, m_Duration = duration,
                m_Init = tw =>
                {
                    T cur = get(), e = tw.m_Relative ? add(cur, end) : end;
                    if (tw.m_From) { from = e; to = cur; } else { from = cur; to = e; }
                },
                m_Apply = t => set(lerp(from, to, t)),
            };
        }
        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
            => Make(target, get, set, end, duration, Mathf.LerpUnclamped, (a, b) => a + b);
        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Make(target, get, set, end, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        internal static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color end, float duration)
            => Make(target, get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        /// <summary>A tween that moves the value through offsets from its start (punch, shake): offsets(start) gives the points.</summary>
        internal static Tweener Offsets(object target, Func<Vector3> get, Action<Vector3> set, float duration, Func<Vector3[]> offsets)
        {
            Vector3 start = default; Vector3[] p = null;
            return new Tweener
            {
                m_Target = target, m_Duration = duration, m_Ease = Ease.Linear,
                m_Init = tw => { start = get(); p = offsets(); },
                m_Apply = t =>
                {
                    float s = Mathf.Clamp01(t) * (p.Length - 1);
                    int i = Math.Min((int)s, p.Length - 2);
                    set(start + Vector3.LerpUnclamped(p[i], p[i + 1], s - i));
                },
            };
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> m_Items = new List<(float, Tween)>();
        float m_LastAppend, m_Pos;
        int m_Loop;

        internal Sequence() { m_Ease = Ease.Linear; }

        Sequence Add(float at, Tween t)
        {
            if (t == null) return this;
            DOTween.s_Tweens.Remove(t);
            t.m_InSequence = true;
            m_Items.Add((at, t));
            m_LastAppend = at;
            m_Duration = Mathf.Max(m_Duration, at + t.FullDuration);
            return this;
        }
        public Sequence Append(Tween t) => Add(m_Duration, t);
        public Sequence Join(Tween t) => Add(m_LastAppend, t);
        public Sequence Insert(float atPosition, Tween t) => Add(atPosition, t);
        public Sequence Prepend(Tween t)
        {
            float d = t.FullDuration;
            for (int i = 0; i < m_Items.Count; i++) m_Items[i] = (m_Items[i].at + d, m_Items[i].tween);
            m_Duration += d;
            return Add(0, t);
        }
        public Sequence AppendInterval(float interval) { m_LastAppend = m_Duration; m_Duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(m_Duration, callback);
        public Sequence InsertCallback(float atPosition, TweenCallback callback) => Add(atPosition, new CallbackTween { m_OnComplete = callback });

        internal override void Apply(float e, int loop)
        {
            if (loop != m_Loop && m_LoopType != LoopType.Yoyo) { Move(m_Duration); Move(0f); }
            m_Loop = loop;
            Move(e * m_Duration);
        }
        // Moves every child whose span the position passes over, in time order (reverse order when going back).
        void Move(float p)
        {
            float lo = Mathf.Min(m_Pos, p), hi = Mathf.Max(m_Pos, p);
            bool back = p < m_Pos;
            m_Pos = p;
            for (int n = 0; n < m_Items.Count; n++)
            {
                var (at, t) = m_Items[back ? m_Items.Count - 1 - n : n];
                if (!t.active || t.m_Target is UnityEngine.Object o && !o) continue;
                if (hi >= at && lo <= at + t.FullDuration && (p >= at || t.m_Started)) t.Goto(p - at);
            }
        }
        internal override void Killed() { foreach (var item in m_Items) item.tween.active = false; }
    }

    sealed class CallbackTween : Tween
    {
        internal override void Apply(float e, int loop) { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        static DOTween() { Engine.OnFrame += Update; }

        static void Update()
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.m_InSequence) continue;
                if (t.m_Target is UnityEngine.Object o && !o) { t.active = false; s_Tweens.Remove(t); continue; }
                if (!t.m_Playing || t.m_Done) continue;
                try { t.Goto(t.m_Time + (t.m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime)); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
        static Tween[] Find(object targetOrId) => s_Tweens.Where(t => t.active && (ReferenceEquals(t.m_Target, targetOrId) || t.m_Id != null && t.m_Id.Equals(targetOrId))).ToArray();

        public static Sequence Sequence() => new Sequence();
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Float(null, () => getter(), v => setter(v), endValue, duration);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Tweener.Vector(null, () => getter(), v => setter(v), endValue, duration);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Tweener.Colour(null, () => getter(), v => setter(v), endValue, duration);
        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = Find(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Length;
        }
        public static int KillAll(bool complete = false)
        {
            var all = s_Tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            var found = Find(targetOrId).Where(t => t.m_Loops >= 0).ToArray();
            foreach (var t in found) t.Complete(withCallbacks);
            return found.Length;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; t.m_CustomEase = null; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t.m_LoopType);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.m_LoopType = loopType;
            return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.m_Relative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.m_AutoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.m_Id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.m_Target = target; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.m_Unscaled = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.m_OnUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.m_OnKill = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.m_Playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.m_Playing = false; return t; }
        /// <summary>Plays the tween from the end value back to the current one; that start is set at once.</summary>
        public static T From<T>(this T t, bool isRelative = false) where T : Tweener
        {
            t.m_From = true; t.m_Relative |= isRelative;
            t.m_Inited = false; t.Init();
            t.Apply(t.m_CustomEase != null ? t.m_CustomEase(0f) : Tween.Evaluate(t.m_Ease, 0f), 0);
            return t;
        }
        /// <summary>
        /// Both axis locks are ignored, and m_ClosePath is only stored, since nothing in this stub
        /// reads it. In DOTween these options close a path tween's loop and lock the given position
        /// and rotation axes.
        /// </summary>
        public static Tweener SetOptions(this Tweener t, bool closePath, AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            t.m_ClosePath = closePath;
            return t;
        }
    }
}
