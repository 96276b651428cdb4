// Stand-in for DOTween's DOTween class: creates tweens and sequences and advances the running ones once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Ticked += Update;
            Engine.Resetting += s_Tweens.Clear;
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener { m_Duration = duration, m_Setter = p => setter(Mathf.LerpUnclamped(startValue, endValue, p)) });
        }

        internal static T Add<T>(T t) where T : Tween { s_Tweens.Add(t); return t; }

        // Like DOTween's safe mode, a tween whose setter or callback throws (its target is gone) is killed with a warning.
        static void Update()
        {
            foreach (Tween t in s_Tweens.ToArray())
                if (t.m_Active && t.m_Playing)
                {
                    try { t.Goto(t.m_Position + Time.deltaTime); }
                    catch (Exception e) { t.m_Active = false; Debug.LogWarning("Tween killed: " + e.GetType().Name + ": " + e.Message); }
                }
            s_Tweens.RemoveAll(t => !t.m_Active);
        }
    }
}
