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
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.Unset;
        internal bool independent, killed, started;
        internal TweenCallback onComplete;
        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin; // reads the start value, returns the setter for eased time
        Action<float> apply;
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target; this.duration = duration; this.begin = begin;
        }
        internal override void Begin() => apply = begin();
        internal override void Apply(float t) => apply?.Invoke(t);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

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
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = Math.Max(0f, delay); return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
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

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(target, endValue, duration, mode);
        // Fast: shortest path. FastBeyond360: the Euler angles are interpolated as numbers, so
        // 5 * 360 + 60 makes five full turns.
        static Tweener Rotate(Transform tr, Vector3 end, float duration, RotateMode mode)
        {
            Action<Quaternion> set = q => tr.rotation = q;
            return DOTween.Add(tr, duration, () =>
            {
                Quaternion a = tr.rotation;
                switch (mode)
                {
                    case RotateMode.FastBeyond360:
                        Vector3 ea = a.eulerAngles;
                        return e => set(Quaternion.Euler(Vector3.LerpUnclamped(ea, end, e)));
                    default:
                        Quaternion b = Quaternion.Euler(end);
                        return e => set(e == 1f ? b : Quaternion.SlerpUnclamped(a, b, e));
                }
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.anchoredPosition.x, v => { var p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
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
