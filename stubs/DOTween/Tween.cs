// Stand-in for DOTween's Tween, Tweener and Sequence: tweens that set real values as their time advances.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal object m_Target;
        internal float m_Duration, m_Position;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal bool m_AutoKill = true, m_Playing = true, m_Active = true, m_Started, m_Completed;

        public void Kill(bool complete = false)
        {
            if (complete && m_Loops >= 0) Goto(m_Duration * m_Loops);
            m_Active = false;
        }

        internal virtual void Startup() { }
        internal abstract void Apply(float time);

        // Moves to a position on the whole timeline (all loops); Incremental loops play like Restart.
        internal void Goto(float position)
        {
            if (m_Target is UnityEngine.Object o && o == null) { m_Active = false; return; }
            if (!m_Started) { m_Started = true; Startup(); }
            float end = m_Loops < 0 ? float.PositiveInfinity : m_Duration * m_Loops;
            m_Position = Math.Min(position, end);
            bool done = m_Position >= end;
            int loop = done ? Math.Max(m_Loops - 1, 0) : (int)(m_Position / m_Duration);
            float time = done ? m_Duration : m_Position - loop * m_Duration;
            Apply(m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? m_Duration - time : time);
            if (!done) m_Completed = false;
            else if (!m_Completed)
            {
                m_Completed = true;
                onComplete?.Invoke();
                if (m_AutoKill) m_Active = false;
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Action m_Startup;
        internal Action<float> m_Setter;

        internal override void Startup() { m_Startup?.Invoke(); }

        // DOTween's default ease, OutQuad.
        internal override void Apply(float time)
        {
            float p = m_Duration > 0f ? time / m_Duration : 1f;
            m_Setter?.Invoke(p * (2f - p));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> m_Items = new List<KeyValuePair<float, Tween>>();
        float m_LastStart;

        public Sequence Append(Tween t) { return Insert(m_Duration, t); }
        public Sequence Join(Tween t) { return Insert(m_LastStart, t); }
        public Sequence AppendInterval(float interval) { m_LastStart = m_Duration; m_Duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { return Insert(m_Duration, new Tweener { onComplete = callback }); }

        Sequence Insert(float atPosition, Tween t)
        {
            DOTween.s_Tweens.Remove(t);
            m_Items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            m_LastStart = atPosition;
            m_Duration = Math.Max(m_Duration, atPosition + t.m_Duration * t.m_Loops);
            return this;
        }

        // At the sequence's end every item ends too, at its end value (time - Key can fall short of it in float).
        internal override void Apply(float time)
        {
            for (int i = 0; i < m_Items.Count; i++)
                if (time >= m_Items[i].Key && !m_Items[i].Value.m_Completed) m_Items[i].Value.Goto(time >= m_Duration ? float.PositiveInfinity : time - m_Items[i].Key);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.m_Loops = loops; t.m_LoopType = loopType; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.m_AutoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.m_Playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.m_Playing = true; return t; }
        // The tween dies with the linked object.
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.m_Target = gameObject; return t; }
    }
}
