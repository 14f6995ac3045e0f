// Stand-in for DOTween (DG.Tweening): tweens run over the stand-in's frames, then their OnComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack, OutSine, OutQuad, InSine, InBack, InOutSine, InQuad, OutBounce }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal Action<float> apply;
        internal Action begin;
        internal Action onComplete;
        internal bool from, started, killed;
        internal Ease ease = Ease.OutQuad;
        internal void Start() { if (started) return; started = true; begin?.Invoke(); }
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (delay > 0) { delay -= dt; if (delay > 0) return false; dt = -delay; delay = 0; }
            Start();
            elapsed += dt;
            // Progress is linear here: the ease set through SetEase is stored but never read,
            // whereas DOTween shapes progress with the chosen curve.
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(from ? 1 - t : t);
            if (t < 1) return false;
            Complete();
            return true;
        }
        internal void Complete() { if (killed) return; Start(); apply(from ? 0 : 1); killed = true; onComplete?.Invoke(); }
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        public static int Active => tweens.Count(t => !t.killed);
        internal static Tweener Make(object target, float duration, Func<(Action<float>, Action)> setup)
        {
            var tw = new Tweener { target = target, duration = duration };
            tw.begin = () => { var (apply, _) = setup(); tw.apply = apply; };
            tw.apply = _ => { };
            tweens.Add(tw);
            return tw;
        }
        public static Tweener To(Func<float> getter, Action<float> setter, float end, float duration) =>
            Make(setter.Target, duration, () => { float s = getter(); return (t => setter(s + (end - s) * t), null); });
        public static Tweener To(Func<int> getter, Action<int> setter, int end, float duration) =>
            Make(setter.Target, duration, () => { int s = getter(); return (t => setter((int)Math.Round(s + (end - s) * t)), null); });
        public static void Step(float dt) { foreach (var t in tweens.ToArray()) if (t.Advance(dt)) tweens.Remove(t); }
        public static int Kill(object target, bool complete = false)
        {
            var list = tweens.Where(t => t.target == target || (t.target is Component c && target is GameObject g && c.gameObject == g)).ToList();
            foreach (var t in list) { if (complete) t.Complete(); t.killed = true; tweens.Remove(t); }
            return list.Count;
        }
        public static void KillAll(bool complete = false) { foreach (var t in tweens.ToArray()) { if (complete) t.Complete(); t.killed = true; } tweens.Clear(); }
        public static void CompleteAll() { foreach (var t in tweens.ToArray()) t.Complete(); tweens.RemoveAll(t => t.killed); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e; return t; }
        public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
        public static T OnComplete<T>(this T t, Action a) where T : Tween { t.onComplete = a; return t; }
        public static T From<T>(this T t) where T : Tween { t.from = true; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform target, float d, Func<Action<float>> setup) => DOTween.Make(target, d, () => (setup(), null));
        /// <summary>
        /// The snap argument is ignored here and in the X and Y variants, whereas DOTween rounds
        /// the values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform r, Vector2 end, float d, bool snap = false) =>
            Move(r, d, () => { var s = r.anchoredPosition; return t => r.anchoredPosition = Vector2.Lerp(s, end, t); });
        public static Tweener DOAnchorPosX(this RectTransform r, float end, float d, bool snap = false) =>
            Move(r, d, () => { var s = r.anchoredPosition.x; return t => r.anchoredPosition = new Vector2(s + (end - s) * t, r.anchoredPosition.y); });
        public static Tweener DOAnchorPosY(this RectTransform r, float end, float d, bool snap = false) =>
            Move(r, d, () => { var s = r.anchoredPosition.y; return t => r.anchoredPosition = new Vector2(r.anchoredPosition.x, s + (end - s) * t); });
        public static Tweener DOScale(this Transform r, float end, float d) => r.DOScale(Vector3.one * end, d);
        public static Tweener DOScale(this Transform r, Vector3 end, float d) =>
            Move(r, d, () => { var s = r.localScale; return t => r.localScale = Vector3.Lerp(s, end, t); });
        /// <summary>
        /// Lerps the Euler angles one component at a time, unlike DOTween, whose default rotate
        /// mode takes the shortest way round.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform r, Vector3 end, float d) =>
            Move(r, d, () => { var s = r.localEulerAngles; return t => r.localEulerAngles = Vector3.Lerp(s, end, t); });
        public static Tweener DOMove(this Transform r, Vector3 end, float d) =>
            Move(r, d, () => { var s = r.position; return t => r.position = Vector3.Lerp(s, end, t); });
    }
}
