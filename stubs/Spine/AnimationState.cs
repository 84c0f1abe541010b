// Stand-in for the Spine runtime (namespace Spine): nothing is drawn; an AnimationState runs each track's
// animation for its length (from the skeleton data, a fixed 1 s where no data gives one) and fires Start, Event,
// Complete (each loop) and End, starting queued entries after their delay.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T> : List<T>
    {
        /// <summary>
        /// Items is a fresh copy here, so writing into it leaves the list unchanged, unlike Spine's
        /// ExposedList, whose Items field is the list's own backing array.
        /// </summary>
        public T[] Items => ToArray();
    }
    public class EventData
    {
        public string Name { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public EventData(string name) { Name = name; }
        public override string ToString() => Name;
    }
    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
        public Event(float time, EventData data) { Time = time; Data = data; Int = data.Int; Float = data.Float; String = data.String; }
        public override string ToString() => Data.Name;
    }
    public class Animation
    {
        internal readonly List<Event> m_Events = new List<Event>();
        public string Name { get; }
        public float Duration { get; set; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public override string ToString() => Name;
    }

    public class SkeletonData
    {
        public const float DefaultDuration = 1f;
        readonly Dictionary<string, Animation> m_Unlisted = new Dictionary<string, Animation>();
        public string Name { get; set; }
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
        public List<EventData> Events { get; } = new List<EventData>();
        /// <summary>The listed animation of that name, else one of the fixed length (the stand-in has no other data).</summary>
        public Animation FindAnimation(string name)
        {
            // A null name gives null here, where Spine throws ArgumentNullException; Spine also
            // gives null for an unknown name, so Find below throws here only for a null name.
            if (name == null) return null;
            var a = Animations.Find(x => x.Name == name);
            if (a != null) return a;
            if (!m_Unlisted.TryGetValue(name, out a)) m_Unlisted[name] = a = new Animation(name, DefaultDuration);
            return a;
        }
        public EventData FindEvent(string name) => Events.Find(x => x.Name == name);
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public float ScaleX { get; set; } = 1f;
        public float A { get; set; } = 1f;
        public Skeleton(SkeletonData data) { Data = data; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public int TrackIndex { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float AnimationEnd { get; set; }
        public TrackEntry Next { get; internal set; }
        internal int m_Completed;
        internal float m_Last = -1f;
        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;
        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEvent(Event e) => Event?.Invoke(this, e);
        public override string ToString() => Animation?.Name ?? "<none>";
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        const float Epsilon = 0.0001f;
        readonly ExposedList<TrackEntry> m_Tracks = new ExposedList<TrackEntry>();
        readonly SkeletonData m_Data;
        public float TimeScale { get; set; } = 1f;
        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;
        public AnimationState(SkeletonData data) { m_Data = data; }
        public ExposedList<TrackEntry> Tracks => m_Tracks;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null;
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);
        /// <summary>
        /// Spine sends the replaced entry Interrupt and ends it only later, once any mix is done;
        /// here it gets End at once through SetCurrent, and there is no Interrupt, Dispose or
        /// mixing.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var old = GetCurrent(trackIndex);
            if (old != null) old.Next = null;
            var entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) => AddAnimation(trackIndex, Find(animationName), loop, delay);
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            var entry = NewEntry(trackIndex, animation, loop);
            if (last == null)
            {
                entry.Delay = Math.Max(delay, 0f);
                entry.TrackTime = -entry.Delay;
                SetCurrent(trackIndex, entry, false);
                if (entry.Delay <= 0) StartEntry(entry);
                return entry;
            }
            while (last.Next != null) last = last.Next;
            last.Next = entry;
            entry.Delay = delay > 0 ? delay : Math.Max(0f, last.AnimationEnd + delay);
            return entry;
        }
        public void ClearTrack(int trackIndex)
        {
            var old = GetCurrent(trackIndex);
            if (old == null) return;
            m_Tracks[trackIndex] = null;
            old.Next = null;
            FireEnd(old);
        }

        /// <summary>Advances every track by delta seconds of game time (the skeleton component's Update calls it).</summary>
        public void Update(float delta)
        {
            // Spine's Update only advances times and queues entry changes, and timeline events and
            // Complete come from Apply(skeleton); this stub has no Apply, so Update fires them
            // all.
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                var e = m_Tracks[i];
                if (e == null) continue;
                float before = e.TrackTime;
                e.TrackTime += delta * TimeScale * e.TimeScale;
                if (before < 0 && e.TrackTime >= -Epsilon) StartEntry(e);
                Fire(e);
                if (GetCurrent(i) != e) continue;
                var next = e.Next;
                if (next != null && e.TrackTime >= next.Delay - Epsilon)
                {
                    next.TrackTime = (e.TrackTime - next.Delay) * next.TimeScale;
                    e.Next = null;
                    SetCurrent(i, next);
                    Fire(next);
                }
            }
        }

        Animation Find(string name)
        {
            var a = m_Data.FindAnimation(name);
            if (a == null) throw new ArgumentException("Animation not found: " + name, nameof(name));
            return a;
        }
        static TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
            => new TrackEntry { Animation = animation, TrackIndex = trackIndex, Loop = loop, AnimationEnd = animation.Duration };
        void SetCurrent(int trackIndex, TrackEntry entry, bool start = true)
        {
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            var old = m_Tracks[trackIndex];
            m_Tracks[trackIndex] = entry;
            if (old != null) FireEnd(old);
            if (start) StartEntry(entry);
        }
        void StartEntry(TrackEntry e) { e.OnStart(); Start?.Invoke(e); }
        void FireEnd(TrackEntry e) { e.OnEnd(); End?.Invoke(e); }
        /// <summary>Fires the events whose time falls in (last time, TrackTime], then Complete at the end of each loop.</summary>
        void Fire(TrackEntry e)
        {
            float from = e.m_Last, to = e.TrackTime, d = e.AnimationEnd;
            if (to < 0) return;
            e.m_Last = to;
            if (d > 0)
                for (int l = e.Loop ? Math.Max(0, (int)Math.Floor(from / d)) : 0, last = e.Loop ? (int)Math.Floor((to + Epsilon) / d) : 0; l <= last; l++)
                    foreach (var ev in e.Animation.m_Events)
                    {
                        float t = l * d + ev.Time;
                        if (t > from && t <= to + Epsilon && GetCurrent(e.TrackIndex) == e) { e.OnEvent(ev); Event?.Invoke(e, ev); }
                    }
            int loops = d <= 0 ? 1 : e.Loop ? (int)Math.Floor((to + Epsilon) / d) : to + Epsilon >= d ? 1 : 0;
            while (e.m_Completed < loops && GetCurrent(e.TrackIndex) == e)
            {
                e.m_Completed++;
                e.OnComplete();
                Complete?.Invoke(e);
            }
        }
    }
}
