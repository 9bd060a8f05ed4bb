// Stand-in for DOTween (Demigiant; not DOTween's code): tweens that really interpolate, frame by
// frame, driven by UnityEngine.Engine.Step after the coroutines. A tween takes its start value at
// its first update after the delay, advances by Time.deltaTime (unscaled with SetUpdate(true)), sets
// the exact end value at the end, then runs OnComplete. A tween whose target was destroyed is
// killed silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, OutCirc
    }
    public enum RotateMode { FastBeyond360 }

    public class Tweener
    {
        internal readonly object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.Unset;
        internal bool independent, killed, started;
        internal TweenCallback onComplete;
        readonly Func<Action<float>> begin; // reads the start value, returns the setter for eased time
        Action<float> apply;
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target; this.duration = duration; this.begin = begin;
        }
        internal void Begin() => apply = begin();
        internal void Apply(float t) => apply?.Invoke(t);
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener(target, Math.Max(0f, duration), begin);
            tweens.Add(t);
            return t;
        }

        public static int Kill(object target)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && Equals(t.target, target)) { t.killed = true; tweens.Remove(t); n++; }
            return n;
        }

        internal static void Clear() { foreach (var t in tweens) t.killed = true; tweens.Clear(); }

        // Called by Engine.Step once a frame.
        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; tweens.Remove(t); continue; }
                t.elapsed += t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                if (!t.started) { t.started = true; t.Begin(); }
                float p = t.elapsed - t.delay;
                if (p >= t.duration)
                {
                    t.Apply(1f);
                    t.killed = true;
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                    continue;
                }
                t.Apply(Easing.Evaluate(t.ease, p / t.duration));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetUpdate(this Tweener t, bool isIndependentUpdate) { t.independent = isIndependentUpdate; return t; }
        public static Tweener SetDelay(this Tweener t, float delay) { t.delay = Math.Max(0f, delay); return t; }
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; return t; }
        public static Tweener OnComplete(this Tweener t, TweenCallback action) { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.Add(target, duration, () => { float a = get(); return e => set(Mathf.LerpUnclamped(a, end, e)); });
        static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            DOTween.Add(target, duration, () => { var a = get(); return e => set(Vector3.LerpUnclamped(a, end, e)); });
        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            Vec3(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);

        // Only FastBeyond360: the Euler angles are interpolated as numbers, so 5 * 360 + 60 makes
        // five full turns.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) =>
            Vec3(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.x, v => { var p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Float(target, () => target.anchoredPosition.y, v => { var p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration);

        // Kills every tween of this target; no OnComplete runs.
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }

    static class Easing
    {
        static float Sqrt(float x) => (float)Math.Sqrt(Math.Max(0, x));
        // Unset is DOTween's default ease, OutQuad.
        internal static float Evaluate(Ease e, float x)
        {
            switch (e)
            {
                case Ease.OutCirc: return Sqrt(1 - (x - 1) * (x - 1));
                default: return 1 - (1 - x) * (1 - x);
            }
        }
    }
}
