/*
 * Stand-in for DOTween (DG.Tweening): a tween reads its start value when it starts (its first
 * update, the next frame) and moves to the end value over the duration by Time.deltaTime, with
 * SetEase, SetRelative, SetLoops, OnComplete and Kill. A hidden runner on "[DOTween]", created on
 * first use, updates the tweens each frame and drops those whose target was destroyed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>OutQuad is the default; OutFlash is drawn as a plain sine ease-out.</summary>
    public enum Ease { Linear, OutQuad, OutFlash }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, killed;
        internal TweenCallback onComplete;
        internal Action startup;
        internal Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Finish(); else killed = true;
        }

        internal void Update(float dt)
        {
            if (!started) { started = true; startup(); }
            elapsed += dt;
            int pass = duration > 0 ? (int)(elapsed / duration + 1e-4f) : int.MaxValue;
            // When loops is 0, the tween finishes on its first update. It lands on its end value,
            // or on its start value under Yoyo. DOTween's SetLoops turns 0 into 1, so there the
            // tween would play once.
            if (loops >= 0 && pass >= loops) { Finish(); return; }
            float t = Mathf.Clamp01(elapsed / duration - pass);
            Set(loopType == LoopType.Yoyo && pass % 2 == 1 ? 1 - t : t);
        }

        /// <summary>Jumps to where the last loop ends (the start after an even number of yoyos).</summary>
        void Finish()
        {
            if (!started) { started = true; startup(); }
            Set(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            killed = true;
            if (onComplete != null) onComplete();
        }

        void Set(float t)
        {
            if (t > 0 && t < 1)
                t = ease == Ease.Linear ? t : ease == Ease.OutFlash ? (float)Math.Sin(t * Math.PI / 2) : t * (2 - t);
            apply(t);
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(null, getter, setter, endValue, duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Vector(null, getter, setter, endValue, duration);
        }

        /// <summary>Kills the tweens of a target, first moving them to their end if complete.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Tweens are matched only by their target, by reference. DOTween's Kill also matches a
            // tween's id, which this stub gives no way to set.
            int n = 0;
            foreach (Tween t in DOTweenRunner.Tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        internal static TweenerCore<float, float, FloatOptions> Float(Object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return Play<float, FloatOptions>(target, getter, setter, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end, float duration)
        {
            return Play<Vector3, VectorOptions>(target, getter, setter, end, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }
        internal static TweenerCore<T, T, TOptions> Play<T, TOptions>(Object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            TweenerCore<T, T, TOptions> tween = new TweenerCore<T, T, TOptions> { target = target, duration = duration };
            T start = default(T);
            tween.startup = () =>
            {
                start = getter();
                if (tween.relative) end = add(start, end);
            };
            tween.apply = t => setter(t == 0 ? start : t == 1 ? end : lerp(start, end, t));
            DOTweenRunner.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    sealed class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static List<Tween> Tweens { get { return instance != null ? instance.tweens : new List<Tween>(); } }

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is Object o && !o) { t.killed = true; continue; }
                try { t.Update(Time.deltaTime); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
