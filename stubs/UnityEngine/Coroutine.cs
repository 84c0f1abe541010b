// Stand-in for Unity's coroutines and yield instructions: a coroutine resumes on the frame loop after Update
// (null, WaitForSeconds, WaitUntil/WaitWhile, a nested IEnumerator or Coroutine, AsyncOperation) or at the end of
// the frame (WaitForEndOfFrame).
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal string m_MethodName;
        object m_Wait;
        float m_ResumeAt;
        int m_Frame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }

        internal void Stop() { m_Done = true; m_Owner.m_Coroutines.Remove(this); }

        internal void Advance()
        {
            if (m_Done) return;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || m_Done) { Stop(); return; }
            m_Wait = m_Routine.Current;
            m_Frame = Time.frameCount;
            switch (m_Wait)
            {
                case WaitForSeconds w: m_ResumeAt = Time.time + w.m_Seconds; break;
                case WaitForSecondsRealtime r: m_ResumeAt = Time.realtimeSinceStartup + r.waitTime; break;
                case IEnumerator nested: m_Wait = m_Owner.StartCoroutine(nested); break;
            }
        }

        /// <summary>Resumes the coroutine if what it waits for has come.</summary>
        internal void Tick(bool endOfFrame)
        {
            if (m_Done) return;
            bool ready;
            switch (m_Wait)
            {
                case WaitForEndOfFrame _: ready = endOfFrame; break;
                case WaitForSeconds _: ready = !endOfFrame && Time.time >= m_ResumeAt - 0.0001f; break;
                case WaitForSecondsRealtime _: ready = !endOfFrame && Time.realtimeSinceStartup >= m_ResumeAt - 0.0001f; break;
                case CustomYieldInstruction c: ready = !endOfFrame && !c.keepWaiting; break;
                case Coroutine c: ready = !endOfFrame && (c.m_Done || c == null); break;
                case AsyncOperation a: ready = !endOfFrame && a.isDone; break;
                // Any value not matched above, WaitForFixedUpdate included, resumes on the first
                // frame after the yield, right after Update. Unity resumes WaitForFixedUpdate
                // after the physics step instead.
                default: ready = !endOfFrame && Time.frameCount > m_Frame; break;
            }
            if (ready) Advance();
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_End = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get { if (m_End < 0) m_End = Time.realtimeSinceStartup + waitTime; return Time.realtimeSinceStartup < m_End; }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone => m_Done;
        public float progress => m_Progress;
        /// <summary>
        /// Only stored in this stub. In Unity, priority sets the order in which pending
        /// asynchronous operations run.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_Done = true; m_Progress = 1f; completed?.Invoke(this); }
    }
}
