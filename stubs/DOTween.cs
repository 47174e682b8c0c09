// Stand-in for DOTween (DG.Tweening): tweens and sequences played by the engine stand-in's frame
// loop, on scaled time unless SetUpdate(true), starting the frame after they are made.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutBack, OutSine }

    public class Tween
    {
        internal float duration, elapsed;
        internal bool unscaled, done, nested;
        internal object target;
        internal int frame = Time.frameCount;
        internal Func<float, float> ease = k => k * (2 - k);
        internal Action onComplete;

        internal Tween() { DOTween.tweens.Add(this); }
        internal virtual void Goto(float time) { }
        internal void Run(float time)
        {
            if (done) return;
            Goto(Math.Min(time, duration));
            if (time < duration) return;
            done = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
        internal Func<Action<float>> begin;
        Action<float> set;
        // The start value is read when the tween first plays.
        internal override void Goto(float time) => (set ??= begin())(ease(duration > 0 ? time / duration : 1));
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        public Sequence Insert(float atPosition, Tween t)
        {
            t.nested = true;
            items.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }
        public Sequence Append(Tween t) { lastStart = duration; return Insert(duration, t); }
        public Sequence Join(Tween t) => Insert(lastStart, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence InsertCallback(float atPosition, Action callback) => Insert(atPosition, DOTween.Call(callback));
        public Sequence AppendCallback(Action callback) => InsertCallback(duration, callback);
        public Sequence PrependCallback(Action callback) => InsertCallback(0, callback);

        // The sequence's ease maps its whole timeline.
        internal override void Goto(float time)
        {
            float position = duration > 0 ? duration * ease(time / duration) : 0;
            foreach (var (at, tween) in items.ToList())
                if (position >= at) tween.Run(position - at);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => new Sequence { ease = k => k };
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            Make(null, duration, () => { float s = getter(); return k => setter(s + (endValue - s) * k); });

        internal static Tweener Make(object target, float duration, Func<Action<float>> begin) =>
            new Tweener { target = target, duration = duration, begin = begin };
        internal static Tweener Call(Action callback) => new Tweener { begin = () => k => { }, onComplete = callback };

        internal static void Step()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (t.nested || t.done || t.frame == Time.frameCount) continue;
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Run(t.elapsed);
            }
            tweens.RemoveAll(t => t.nested || t.done);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            t.ease = ease switch
            {
                Ease.InBack => k => k * k * (c3 * k - c1),
                Ease.OutBack => k => 1 + (k - 1) * (k - 1) * (c3 * (k - 1) + c1),
                Ease.OutSine => k => MathF.Sin(k * MathF.PI / 2),
                _ => k => k,
            };
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            DOTween.Make(t, duration, () => { var s = t.localScale; return k => t.localScale = s + (Vector3.one * endValue - s) * k; });
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            DOTween.Make(t, duration, () => { float s = t.localPosition.x; return k => t.localPosition.x = s + (endValue - s) * k; });
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) =>
            DOTween.Make(t, duration, () => { float s = t.localPosition.z; return k => t.localPosition.z = s + (endValue - s) * k; });
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            DOTween.Make(t, duration, () =>
            {
                Quaternion s = t.localRotation, e = Quaternion.Euler(endValue.x, endValue.y, endValue.z);
                return k => t.localRotation = Quaternion.SlerpUnclamped(s, e, k);
            });
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) =>
            DOTween.Make(t, duration, () => { float s = t.anchoredPosition.x; return k => t.anchoredPosition = new Vector2(s + (endValue - s) * k, t.anchoredPosition.y); });
        public static Tweener DOColor(this Text t, Color endValue, float duration) =>
            DOTween.Make(t, duration, () =>
            {
                var s = t.color;
                return k => t.color = new Color(s.r + (endValue.r - s.r) * k, s.g + (endValue.g - s.g) * k, s.b + (endValue.b - s.b) * k, s.a + (endValue.a - s.a) * k);
            });

        // Kills the tweens of that target that still play on their own.
        public static int DOKill(this Component target)
        {
            var killed = DOTween.tweens.Where(t => t.target == target && !t.done).ToList();
            killed.ForEach(t => t.done = true);
            return killed.Count;
        }
    }
}
