// Stand-in for DG.Tweening (DOTween, an asset-store package not available here): tweens made by the
// shortcut extensions (DOScale, DOLocalMoveX/Y, DOColor, DOFade, DOAnchorPos) that start by
// themselves, take their start value when they start (after any delay), ease with the real curves,
// run on scaled time or unscaled time after SetUpdate(true), loop (Restart or Yoyo, -1 for ever),
// call OnComplete once at the end, and stop on Kill() or when their target is destroyed. The frame
// loop (UnityEngine.Engine) calls DOTween.Tick() once a frame; tweens made during a tick start on
// the next one.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        OutQuart,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        internal UnityEngine.Object m_Target;
        internal float m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_IndependentUpdate;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal float m_Delay;
        internal TweenCallback m_OnComplete;
        internal double m_Elapsed;
        internal bool m_Started;
        internal bool m_Active = true;

        internal Tween()
        {
        }

        /// <summary>Stops the tween where it is; OnComplete is not called.</summary>
        public void Kill()
        {
            m_Active = false;
        }

        /// <summary>Takes the start value from the target.</summary>
        internal abstract void Capture();

        /// <summary>Sets the target to the eased fraction between start (0) and end (1), overshoot allowed.</summary>
        internal abstract void Apply(float eased);

        internal bool TargetGone
        {
            get { return !ReferenceEquals(m_Target, null) && m_Target == null; }
        }

        internal void Update(float dt)
        {
            m_Elapsed += dt;
            if (!m_Started)
            {
                if (m_Elapsed < m_Delay - 1e-6)
                {
                    return;
                }
                m_Started = true;
                m_Elapsed -= m_Delay;
                Capture();
            }
            int loops = m_Loops == 0 ? 1 : m_Loops;
            double pos = m_Duration > 0 ? m_Elapsed / m_Duration : double.PositiveInfinity;
            if (loops > 0 && pos >= loops - 1e-5)
            {
                bool endsBack = m_LoopType == LoopType.Yoyo && (loops - 1) % 2 == 1;
                Apply(endsBack ? 0f : 1f);
                m_Active = false;
                if (m_OnComplete != null)
                {
                    Engine.Guard(() => m_OnComplete());
                }
                return;
            }
            long loop = (long)Math.Floor(pos);
            float t = (float)(pos - loop);
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(Evaluate(m_Ease, t));
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            float u = t - 1f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return 1f - u * u;
                case Ease.OutCubic:
                    return u * u * u + 1f;
                case Ease.OutQuart:
                    return 1f - u * u * u * u;
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    return u * u * ((s + 1f) * u + s) + 1f;
                default:
                    return t;
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }

    /// <summary>A tween of one value read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> m_Get;
        readonly Action<T> m_Set;
        readonly Func<T, T, float, T> m_Lerp;
        readonly T m_End;
        T m_Start;

        internal ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, T end, float duration)
        {
            m_Target = target;
            m_Get = get;
            m_Set = set;
            m_Lerp = lerp;
            m_End = end;
            m_Duration = duration;
            if (duration <= 0f)
            {
                // A zero-length tween shows its end value at once; it completes on the next tick.
                set(end);
            }
            DOTween.Add(this);
        }

        internal override void Capture()
        {
            m_Start = m_Get();
        }

        internal override void Apply(float eased)
        {
            m_Set(eased == 1f ? m_End : eased == 0f ? m_Start : m_Lerp(m_Start, m_End, eased));
        }
    }

    /// <summary>The tween runner; the frame loop calls Tick once a frame.</summary>
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            s_Tweens.Add(t);
        }

        internal static void Tick()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.m_Active = false;
                    continue;
                }
                try
                {
                    t.Update(t.m_IndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.m_Active = false;
                    Engine.Report(e);
                }
            }
            s_Tweens.RemoveAll(t => !t.m_Active);
        }
    }

    /// <summary>Chained settings; each returns the tween it was called on.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_Ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.m_IndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_Loops = loops < 0 ? -1 : loops;
            t.m_LoopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_Delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    /// <summary>The shortcut tweens that the game uses.</summary>
    public static class ShortcutExtensions
    {
        static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v,
                Vector3.LerpUnclamped, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return DOLocalMove(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOLocalMove(target, 1, endValue, duration);
        }

        static Tweener DOLocalMove(Transform target, int axis, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.localPosition[axis], v =>
            {
                Vector3 p = target.localPosition;
                p[axis] = v;
                target.localPosition = p;
            }, LerpFloat, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                (a, b, t) => a + (b - a) * t, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, v => target.color = v,
                Color.LerpUnclamped, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, LerpFloat, endValue, duration);
        }
    }
}
