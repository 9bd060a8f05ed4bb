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
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InBack, OutBack, InOutBack
    }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.Unset;
        internal bool independent, killed, started;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete, onUpdate;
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
        public static Ease defaultEaseType = Ease.OutQuad;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            var t = new Tweener(target, Math.Max(0f, duration), begin);
            tweens.Add(t);
            return t;
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && Equals(t.target, target)) { KillTween(t, complete); n++; }
            return n;
        }

        // complete = true: jump to the end value and run OnComplete.
        internal static void KillTween(Tween t, bool complete)
        {
            if (t.killed) return;
            t.killed = true;
            tweens.Remove(t);
            if (complete)
            {
                if (!t.started) { t.started = true; t.Begin(); }
                t.Apply(EndFraction(t));
                t.onComplete?.Invoke();
            }
        }

        internal static void Clear() { foreach (var t in tweens) t.killed = true; tweens.Clear(); }

        static float EndFraction(Tween t) => t.loopType == LoopType.Yoyo && t.loops > 0 && t.loops % 2 == 0 ? 0f : 1f;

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
                if (t.loops > 0 && p >= t.duration * t.loops)
                {
                    t.Apply(EndFraction(t));
                    t.onUpdate?.Invoke();
                    t.killed = true;
                    tweens.Remove(t);
                    t.onComplete?.Invoke();
                    continue;
                }
                float local = t.duration > 0 ? p % t.duration / t.duration : 1f;
                int loop = t.duration > 0 ? (int)(p / t.duration) : 0;
                if (t.loopType == LoopType.Yoyo && loop % 2 == 1) local = 1f - local;
                t.Apply(Easing.Evaluate(t.ease == Ease.Unset ? defaultEaseType : t.ease, local));
                t.onUpdate?.Invoke();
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
            Rotate(target, false, endValue, duration, mode);
        // Fast: shortest path. FastBeyond360: the Euler angles are interpolated as numbers, so
        // 5 * 360 + 60 makes five full turns. *AxisAdd: the angles are added to the start rotation.
        static Tweener Rotate(Transform tr, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Func<Quaternion> get = local ? () => tr.localRotation : () => tr.rotation;
            Action<Quaternion> set = local ? q => tr.localRotation = q : q => tr.rotation = q;
            return DOTween.Add(tr, duration, () =>
            {
                Quaternion a = get();
                switch (mode)
                {
                    case RotateMode.FastBeyond360:
                        Vector3 ea = a.eulerAngles;
                        return e => set(Quaternion.Euler(Vector3.LerpUnclamped(ea, end, e)));
                    case RotateMode.WorldAxisAdd: return e => set(Quaternion.Euler(end * e) * a);
                    case RotateMode.LocalAxisAdd: return e => set(a * Quaternion.Euler(end * e));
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

        // Kills every tween of this target; with complete = false no OnComplete runs.
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    static class Easing
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f;

        static float Pow(float x, float p) => (float)Math.Pow(x, p);
        static float Sin(float x) => (float)Math.Sin(x);
        static float Cos(float x) => (float)Math.Cos(x);
        static float Sqrt(float x) => (float)Math.Sqrt(Math.Max(0, x));
        internal static float Evaluate(Ease e, float x)
        {
            const float PI = (float)Math.PI;
            switch (e)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1 - Cos(x * PI / 2);
                case Ease.OutSine: return Sin(x * PI / 2);
                case Ease.InOutSine: return -(Cos(PI * x) - 1) / 2;
                case Ease.InQuad: return x * x;
                case Ease.OutQuad: return 1 - (1 - x) * (1 - x);
                case Ease.InOutQuad: return x < 0.5f ? 2 * x * x : 1 - Pow(-2 * x + 2, 2) / 2;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1 - Pow(1 - x, 3);
                case Ease.InOutCubic: return x < 0.5f ? 4 * x * x * x : 1 - Pow(-2 * x + 2, 3) / 2;
                case Ease.InQuart: return x * x * x * x;
                case Ease.OutQuart: return 1 - Pow(1 - x, 4);
                case Ease.InOutQuart: return x < 0.5f ? 8 * x * x * x * x : 1 - Pow(-2 * x + 2, 4) / 2;
                case Ease.InExpo: return x == 0 ? 0 : Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x == 1 ? 1 : 1 - Pow(2, -10 * x);
                case Ease.InOutExpo:
                    return x == 0 ? 0 : x == 1 ? 1 : x < 0.5f ? Pow(2, 20 * x - 10) / 2 : (2 - Pow(2, -20 * x + 10)) / 2;
                case Ease.InCirc: return 1 - Sqrt(1 - x * x);
                case Ease.OutCirc: return Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc: return x < 0.5f ? (1 - Sqrt(1 - 4 * x * x)) / 2 : (Sqrt(1 - Pow(-2 * x + 2, 2)) + 1) / 2;
                case Ease.InBack: return C3 * x * x * x - C1 * x * x;
                case Ease.OutBack: return 1 + C3 * Pow(x - 1, 3) + C1 * Pow(x - 1, 2);
                case Ease.InOutBack:
                    return x < 0.5f
                        ? Pow(2 * x, 2) * ((C2 + 1) * 2 * x - C2) / 2
                        : (Pow(2 * x - 2, 2) * ((C2 + 1) * (x * 2 - 2) + C2) + 2) / 2;
                default: return 1 - (1 - x) * (1 - x);
            }
        }
    }
}
