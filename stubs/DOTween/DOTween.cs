// Stand-in for the DOTween library (DG.Tweening): tweens that interpolate on scaled time (unscaled after
// SetUpdate(true)), stepped by EngineLoop.Step, with OnComplete, SetEase, SetDelay and SetLoops. A tween
// whose target is destroyed stops. Punches and shakes oscillate and end where they began.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, InCubic, OutQuad, OutBounce, Flash }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        readonly Object m_target;
        readonly float m_duration;
        readonly Action m_begin;
        readonly Action<float> m_apply;
        float m_elapsed, m_delay;
        int m_loops = 1;
        LoopType m_loopType;
        Ease m_ease = Ease.OutQuad;
        TweenCallback m_onComplete;
        bool m_begun, m_unscaled;

        internal Tween(Object target, float duration, Action begin, Action<float> apply)
        {
            m_target = target;
            m_duration = duration;
            m_begin = begin;
            m_apply = apply;
            DOTween.s_tweens.Add(this);
        }

        public Tween OnComplete(TweenCallback action) { m_onComplete = action; return this; }
        public Tween SetEase(Ease ease) { m_ease = ease; return this; }
        public Tween SetDelay(float delay) { m_delay = delay; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { m_unscaled = isIndependentUpdate; return this; }
        public Tween SetLoops(int loops, LoopType loopType = LoopType.Restart) { m_loops = loops; m_loopType = loopType; return this; }

        // Returns false once the tween has ended.
        internal bool Step(float dt, float unscaledDt)
        {
            if (m_unscaled)
                dt = unscaledDt;
            if (!m_target)
                return false;
            m_delay -= dt;
            if (m_delay > 0)
                return true;
            if (!m_begun) { m_begun = true; m_begin(); }
            m_elapsed += -m_delay;
            m_delay = 0;
            if (m_loops >= 0 && m_elapsed >= m_duration * m_loops)
            {
                m_apply(m_loopType == LoopType.Yoyo && m_loops % 2 == 0 ? 0f : 1f);
                m_onComplete?.Invoke();
                return false;
            }
            int loop = (int)(m_elapsed / m_duration);
            float t = (m_elapsed - loop * m_duration) / m_duration;
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            m_apply(Evaluate(t));
            return true;
        }

        float Evaluate(float t)
        {
            switch (m_ease)
            {
                case Ease.Linear:
                // Flash eases linearly in this stub, unlike DOTween, where Flash makes the value
                // flash back and forth.
                case Ease.Flash: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return -t * (t - 2);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        internal static void Step(float dt, float unscaledDt)
        {
            foreach (Tween tween in s_tweens.ToArray())
                if (!tween.Step(dt, unscaledDt)) s_tweens.Remove(tween);
        }

        internal static void Clear() => s_tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        static Tween To(Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
        {
            Vector3 from = default;
            return new Tween(target, duration, () => from = get(), t => set(at(from, t)));
        }

        static Tween Rotate(Transform t, float duration, bool local, Vector3 end, RotateMode mode)
        {
            Quaternion from = default;
            Vector3 fromEuler = default;
            Action<Quaternion> set = q => { if (local) t.localRotation = q; else t.rotation = q; };
            return new Tween(t, duration, () => { from = local ? t.localRotation : t.rotation; fromEuler = from.eulerAngles; }, e =>
            {
                // WorldAxisAdd falls to the last branch here and adds the angle on the start
                // rotation's own axes, as LocalAxisAdd does, while DOTween adds WorldAxisAdd
                // around world axes.
                if (mode == RotateMode.Fast) set(Quaternion.Slerp(from, Quaternion.Euler(end), e));
                else if (mode == RotateMode.FastBeyond360) set(Quaternion.Euler(Vector3.LerpUnclamped(fromEuler, end, e)));
                else set(from * Quaternion.Euler(end * e));
            });
        }

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, duration, true, endValue, mode);
        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, duration, false, endValue, mode);

        /// <summary>
        /// snapping is ignored in this stub's moves and punches, while DOTween rounds the values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, (from, e) => Vector3.LerpUnclamped(from, endValue, e));

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            To(t, duration, () => t.position, v => t.position = v, (from, e) => Vector3.LerpUnclamped(from, endValue, e));

        public static Tween DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            To(t, duration, () => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), (from, e) => from + Vector3.up * ((endValue - from.y) * e));

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, (from, e) => Vector3.LerpUnclamped(from, endValue, e));

        public static Tween DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        // A punch swings past its start vibrato times, shrinking to nothing at the end.
        static Vector3 Punch(Vector3 punch, int vibrato, float e) => punch * (MathF.Sin(e * MathF.PI * (vibrato + 0.5f)) * (1 - e));

        /// <summary>
        /// elasticity is ignored here, while in DOTween it sets how far the punch swings back past
        /// its start.
        /// </summary>
        public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, (from, e) => from + Punch(punch, vibrato, e)).SetEase(Ease.Linear);

        public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, (from, e) => from + Punch(punch, vibrato, e)).SetEase(Ease.Linear);

        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, (from, e) => from + Punch(punch, vibrato, e)).SetEase(Ease.Linear);

        // A shake jumps to a new random offset vibrato times, fading out when asked, and ends at its start.
        static Func<Vector3, float, Vector3> Shake(Vector3 strength, int vibrato, bool fadeOut)
        {
            int step = -1;
            Vector3 offset = Vector3.zero;
            return (from, e) =>
            {
                if (e >= 1) return from;
                int now = (int)(e * vibrato);
                if (now != step)
                {
                    step = now;
                    offset = Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)));
                }
                return from + offset * (fadeOut ? 1 - e : 1);
            };
        }

        /// <summary>
        /// randomness is ignored in these shakes, while DOTween uses it to set how random each new
        /// shake direction is.
        /// </summary>
        public static Tween DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            To(t, duration, () => t.localPosition, v => t.localPosition = v, Shake(strength, vibrato, fadeOut)).SetEase(Ease.Linear);

        public static Tween DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            To(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, Shake(strength, vibrato, fadeOut)).SetEase(Ease.Linear);

        public static Tween DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            To(t, duration, () => t.localScale, v => t.localScale = v, Shake(strength, vibrato, fadeOut)).SetEase(Ease.Linear);

        public static Tween DOShakeScale(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            t.DOShakeScale(duration, Vector3.one * strength, vibrato, randomness, fadeOut);

        public static Tween DOColor(this Graphic g, Color endValue, float duration)
        {
            Color from = default;
            return new Tween(g, duration, () => from = g.color, e => g.color = Color.Lerp(from, endValue, e));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // The library's tween options namespace, which TimesUpHelper names; nothing from it is called.
    public struct VectorOptions { }
}
