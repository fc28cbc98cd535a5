// Stand-in for the Spine runtime's AnimationState and TrackEntry: plays tracks of animations, raises their events at their key times and End when an entry ends, then plays the queued entry.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float trackTime;
        internal float delay;
        internal bool ended;

        internal TrackEntry(Animation animation, bool loop) { Animation = animation; Loop = loop; }

        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
    }

    /// <summary>
    /// Only Event and End callbacks exist in this stub, unlike Spine's AnimationState, which also
    /// raises Complete when an entry reaches the end of its animation.
    /// </summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate End;

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        // Callbacks wait here until a whole update has run, so that a handler may change tracks safely.
        readonly List<Action> queue = new List<Action>();
        bool draining;

        /// <summary>
        /// Built here from SkeletonData; Spine's AnimationState is built from an
        /// AnimationStateData, which also holds mix times.
        /// </summary>
        public AnimationState(SkeletonData data) { this.data = data; }

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(Find(animationName), loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            if (tracks[trackIndex] != null) QueueEnd(tracks[trackIndex]);
            tracks[trackIndex] = entry;
            Drain();
            return entry;
        }

        // Plays after the last entry of the track: `delay` seconds after that entry starts, or (delay <= 0) when it ends.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(Find(animationName), loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry last = tracks[trackIndex];
            if (last == null)
            {
                tracks[trackIndex] = entry;
                entry.delay = Math.Max(delay, 0f);
                return entry;
            }
            while (last.next != null) last = last.next;
            last.next = entry;
            if (delay <= 0f)
            {
                float d = last.Animation.Duration;
                if (last.Loop && d > 0f) delay += d * (1 + (int)(last.trackTime / d));
                else delay += Math.Max(d, last.trackTime);
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                if (tracks[i] != null) QueueEnd(tracks[i]);
                tracks[i] = null;
            }
            Drain();
        }

        /// <summary>
        /// Event callbacks are queued and raised here by Update, and no pose is ever applied; in
        /// Spine, user events are raised by Apply, which this stub does not have.
        /// </summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null) continue;
                float d = delta;
                if (current.delay > 0f)
                {
                    current.delay -= d;
                    if (current.delay > 0f) continue;
                    d = -current.delay;
                    current.delay = 0f;
                }
                Advance(i, current, d);
            }
            Drain();
        }

        void Advance(int trackIndex, TrackEntry entry, float delta)
        {
            while (true)
            {
                float from = entry.trackTime, to = from + delta;
                TrackEntry next = entry.next;
                bool switching = next != null && to >= next.delay;
                if (switching) to = Math.Max(from, next.delay);
                QueueEvents(entry, from, to);
                entry.trackTime = to;
                if (!entry.Loop && to >= entry.Animation.Duration) QueueEnd(entry);
                if (!switching) return;

                QueueEnd(entry);
                delta = from + delta - to;
                tracks[trackIndex] = entry = next;
                entry.delay = 0f;
            }
        }

        // Events whose time lies in [from, to), every loop for a looping entry; a non-looping one also raises those at its
        // very end, once.
        void QueueEvents(TrackEntry entry, float from, float to)
        {
            float duration = entry.Animation.Duration;
            foreach (var timeline in entry.Animation.Timelines)
            {
                var events = timeline as EventTimeline;
                if (events == null) continue;
                if (!entry.Loop)
                {
                    if (entry.ended) continue;
                    foreach (var e in events.Events)
                        if (e.Time >= from && (e.Time < to || (to >= duration && e.Time <= duration)))
                            QueueEvent(entry, e);
                    continue;
                }
                if (duration <= 0f) continue;
                for (int loop = (int)(from / duration); loop * duration < to; loop++)
                    foreach (var e in events.Events)
                    {
                        float t = loop * duration + e.Time;
                        if (t >= from && t < to) QueueEvent(entry, e);
                    }
            }
        }

        void QueueEvent(TrackEntry entry, Event e)
        {
            queue.Add(() => { if (Event != null) Event(entry, e); });
        }

        void QueueEnd(TrackEntry entry)
        {
            if (entry.ended) return;
            entry.ended = true;
            queue.Add(() => { if (End != null) End(entry); });
        }

        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++) queue[i]();
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }

        Animation Find(string animationName)
        {
            var animation = data.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return animation;
        }
    }
}
