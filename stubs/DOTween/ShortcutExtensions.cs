// Stand-in for DOTween's shortcut extensions (DOMove, DOScale, DOFade, DOFloat, DOShake..., DOKill) on Unity objects.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Tweens from the value read when the tween starts.
        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            Vector3 s = Vector3.zero, e = Vector3.zero;
            return DOTween.Add(new Tweener { m_Target = target, m_Duration = duration, m_Startup = () => { s = get(); e = end(s); }, m_Setter = p => set(Vector3.LerpUnclamped(s, e, p)) });
        }

        static Tweener To(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float s = 0f;
            return DOTween.Add(new Tweener { m_Target = target, m_Duration = duration, m_Startup = () => s = get(), m_Setter = p => set(Mathf.LerpUnclamped(s, end, p)) });
        }

        // Deterministic shake: a sine of `vibrato` periods, fading out if asked, back at the start value at the end.
        static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            Vector3 s = Vector3.zero;
            return DOTween.Add(new Tweener { m_Target = target, m_Duration = duration, m_Startup = () => s = get(),
                m_Setter = p => set(p >= 1f ? s : s + strength * (Mathf.Sin(p * vibrato * 2f * Mathf.PI) * (fadeOut ? 1f - p : 1f))) });
        }

        static float Shortest(float delta) { return (delta % 360f + 540f) % 360f - 180f; }

        /// <summary>
        /// snapping is ignored here; in DOTween, snapping true rounds the tweened values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(target, () => target.position, v => target.position = v, s => endValue, duration);
        }
        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, s => new Vector3(endValue, s.y, s.z), duration);
        }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, s => endValue, duration);
        }
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, s => new Vector3(s.x, endValue, s.z), duration);
        }
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, s => endValue, duration);
        }
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        // Turns each axis the short way round.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                s => s + new Vector3(Shortest(endValue.x - s.x), Shortest(endValue.y - s.y), Shortest(endValue.z - s.z)), duration);
        }
        /// <summary>
        /// randomness and snapping are ignored, so every shake follows the same sine path; DOTween
        /// shakes in randomized directions controlled by randomness.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(target, () => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, fadeOut);
        }
        /// <summary>
        /// randomness is ignored here as well, while DOTween randomizes the direction of each
        /// shake.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, fadeOut);
        }
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return To(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static void DOKill(this Component target)
        {
            foreach (Tween t in DOTween.s_Tweens) if (t.m_Target == (object)target) t.Kill();
        }
    }
}
