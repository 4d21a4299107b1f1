/*
 * Stand-in for the DOTween add-on: tweens of a float, a transform's scale and position and a
 * canvas group's or image's alpha, stepped frame by frame by the engine stand-in on scaled or
 * unscaled time, with delay, ease and start/update/complete callbacks. A tween whose target is
 * destroyed stops quietly.
 */
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, OutQuad, InCubic, OutCubic, InOutCubic, OutBack
    }

    public class Tween
    {
        internal float duration;
        internal float delay;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal UnityEngine.Object target;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool killed;
        bool started;
        float elapsed;

        public void Kill(bool complete = false)
        {
            if (killed)
                return;
            if (complete)
                Finish();
            killed = true;
        }

        internal void Step(float dt)
        {
            if (killed)
                return;
            if (!ReferenceEquals(target, null) && !target)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
                return;
            Start();
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply(Evaluate(t));
            onUpdate?.Invoke();
            if (t >= 1 && !killed)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        void Start()
        {
            if (started)
                return;
            started = true;
            begin();
            onStart?.Invoke();
        }

        void Finish()
        {
            Start();
            apply(1);
            onUpdate?.Invoke();
            killed = true;
            onComplete?.Invoke();
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.OutBack:
                    const float c = 1.70158f;
                    return 1 + (c + 1) * (t - 1) * (t - 1) * (t - 1) + c * (t - 1) * (t - 1);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static void Init()
        {
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(null, duration, () => from = getter(), t => setter(from + (endValue - from) * t));
        }

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Called by the engine stand-in once a frame.</summary>
        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                Tween current = tween;
                Engine.Call(() => current.Step(current.unscaled ? unscaledDeltaTime : deltaTime));
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(target, duration, () => from = target.localScale, t => target.localScale = Vector3.LerpUnclamped(from, endValue, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(target, duration, () => from = target.position, t => target.position = Vector3.LerpUnclamped(from, endValue, t));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.position.x, t =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(from + (endValue - from) * t, p.y, p.z);
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.alpha, t => target.alpha = from + (endValue - from) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(target, duration, () => from = target.color.a, t =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }
    }
}
