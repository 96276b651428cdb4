// Stand-in for Spine's AnimationState and TrackEntry: per-track entries that advance in time and raise Event and Complete.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AnimationState
    {
        readonly SkeletonData m_Data;
        readonly List<TrackEntry> m_Tracks = new List<TrackEntry>();

        public event Action<TrackEntry, Event> Event;
        public event Action<TrackEntry> Complete;

        public AnimationState(SkeletonData data) { m_Data = data; }

        /// <summary>
        /// A missing name logs an error and sets an empty zero-length animation here, whereas
        /// Spine's SetAnimation throws an ArgumentException.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = m_Data.FindAnimation(animationName);
            if (animation == null)
            {
                Debug.LogError("Animation not found: " + animationName);
                animation = new Animation(animationName, 0f);
            }
            while (m_Tracks.Count <= trackIndex) m_Tracks.Add(null);
            // The new entry replaces the old one outright, with no mix from the previous animation
            // and none of the Interrupt or End events Spine raises.
            return m_Tracks[trackIndex] = new TrackEntry(this, trackIndex, animation, loop);
        }

        public void ClearTrack(int trackIndex) { if (trackIndex < m_Tracks.Count) m_Tracks[trackIndex] = null; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < m_Tracks.Count ? m_Tracks[trackIndex] : null; }

        public void Update(float delta)
        {
            foreach (TrackEntry entry in m_Tracks.ToArray()) entry?.Update(delta);
        }

        internal void OnEvent(TrackEntry entry, Event e) { Event?.Invoke(entry, e); }
        internal void OnComplete(TrackEntry entry) { Complete?.Invoke(entry); }
    }

    public class TrackEntry
    {
        readonly AnimationState m_State;
        int m_Completed;
        bool m_Updated;

        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; private set; }
        public float TrackTime { get; private set; }
        public bool IsComplete { get { return TrackTime >= Animation.Duration; } }

        internal TrackEntry(AnimationState state, int trackIndex, Animation animation, bool loop)
        {
            m_State = state;
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        // Raises the events whose time falls in (last, TrackTime] (time 0 included on the first update) cycle by cycle,
        // and Complete at the end of each cycle; stops as soon as a handler has replaced or cleared this entry.
        internal void Update(float delta)
        {
            float last = m_Updated ? TrackTime : -1f, d = Animation.Duration;
            m_Updated = true;
            TrackTime += delta;
            bool cycles = Loop && d > 0f;
            int first = cycles ? Math.Max(0, (int)(last / d) - 1) : 0, end = cycles ? (int)(TrackTime / d) : 0;
            for (int k = first; k <= end; k++)
            {
                foreach (Event e in Animation.Events)
                {
                    float t = k * d + e.Time;
                    if (t > last && t <= TrackTime) m_State.OnEvent(this, e);
                    if (m_State.GetCurrent(TrackIndex) != this) return;
                }
                if (m_Completed > k || TrackTime < (k + 1) * d) continue;
                m_Completed = k + 1;
                m_State.OnComplete(this);
                if (m_State.GetCurrent(TrackIndex) != this) return;
            }
        }
    }
}
