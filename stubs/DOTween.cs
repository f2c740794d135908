// Stand-in for DOTween (DG.Tweening): tweens and sequences advance on the engine's frame clock, land on
// their end values, then run their callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// All tweens sit in one static list that DOTween.Update advances by the frame's time through
    /// Seek. Seek works out the loop number and the eased position within the loop, then has the
    /// tween apply it. A Sequence keeps each member at its start time and seeks each member its own
    /// distance. Killed tweens stay in the list until the end of that Update, when they are
    /// removed. Unlike DOTween, this stub ignores the update type and kills only by the tween
    /// itself.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum Ease { Unset, Linear, InCubic, OutBounce, OutCubic }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed, delay;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// Tweens start Linear here, and Ease.Unset also gives linear motion. DOTween gives a tween
        /// its default ease, OutQuad, unless SetEase says otherwise.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal bool independentUpdate, killed, begun;
        public TweenCallback onComplete, onStart;

        internal abstract void Begin();
        /// <summary>Sets the value for an eased position (0..1) inside loop number <paramref name="loop"/>.</summary>
        internal abstract void Apply(float t, int loop);

        internal float Eased(float t) => ease switch
        {
            Ease.InCubic => t * t * t,
            Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
            Ease.OutBounce => Bounce(t),
            _ => t,
        };

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5 / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }

        internal void Finish()
        {
            if (killed) return;
            if (!begun) { begun = true; Begin(); onStart?.Invoke(); }
            killed = true;
            Apply(1f, Math.Max(loops, 1) - 1);
            onComplete?.Invoke();
        }

        /// <summary>Moves the clock to <paramref name="time"/> seconds since the start.</summary>
        internal void Seek(float time)
        {
            if (killed) return;
            elapsed = time;
            if (elapsed < delay) return;
            if (!begun) { begun = true; Begin(); onStart?.Invoke(); }
            float played = elapsed - delay;
            int loop = duration <= 0 ? int.MaxValue : (int)(played / duration);
            if (loops >= 0 && loop >= loops) { Finish(); return; }
            float t = played / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(Eased(t), loop);
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<TweenValue> getter;
        readonly Action<TweenValue> setter;
        readonly TweenValue endValue;
        readonly Func<TweenValue, TweenValue, TweenValue> change;
        TweenValue start, delta;

        internal Tweener(Func<TweenValue> getter, Action<TweenValue> setter, TweenValue endValue, float duration, Func<TweenValue, TweenValue, TweenValue> change = null)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.change = change ?? ((from, to) => to - from);
        }

        internal override void Begin()
        {
            start = getter();
            delta = change(start, endValue);
        }

        internal override void Apply(float t, int loop)
        {
            TweenValue from = loopType == LoopType.Incremental ? start + delta * loop : start;
            setter(from + delta * t);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        public Sequence Append(Tween t)
        {
            lastStart = duration;
            return Insert(lastStart, t);
        }

        public Sequence Join(Tween t) => Insert(lastStart, t);

        public Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            items.Add((at, t));
            duration = Math.Max(duration, at + t.duration * Math.Max(t.loops, 1));
            return this;
        }

        /// <summary>Runs <paramref name="callback"/> once the sequence reaches <paramref name="at"/> seconds.</summary>
        public Sequence InsertCallback(float at, TweenCallback callback) => Insert(at, new CallbackTween { onComplete = callback });

        sealed class CallbackTween : Tween
        {
            internal override void Begin() { }
            internal override void Apply(float t, int loop) { }
        }

        internal override void Begin() { }

        internal override void Apply(float t, int loop)
        {
            float time = t * duration;
            foreach (var (at, tween) in items)
                if (time >= at) tween.Seek(time - at);
        }
    }

    /// <summary>A TweenValue carries every tweened value: positions, scales, colours.</summary>
    internal struct TweenValue
    {
        public float x, y, z, w;
        public TweenValue(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static TweenValue operator +(TweenValue a, TweenValue b) => new TweenValue(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w);
        public static TweenValue operator -(TweenValue a, TweenValue b) => new TweenValue(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w);
        public static TweenValue operator *(TweenValue a, float d) => new TweenValue(a.x * d, a.y * d, a.z * d, a.w * d);
        public static implicit operator TweenValue(Vector3 v) => new TweenValue(v.x, v.y, v.z, 0);
        public static implicit operator Vector3(TweenValue v) => new Vector3(v.x, v.y, v.z);
        public static implicit operator TweenValue(Color c) => new TweenValue(c.r, c.g, c.b, c.a);
        public static implicit operator Color(TweenValue v) => new Color(v.x, v.y, v.z, v.w);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Sets DOTween up in Unity; the stand-in needs nothing.</summary>
        public static void Init() { }

        /// <summary>Kills the given tween (the stand-in keeps no targets or ids).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            // Passing a Transform or another target, or an id, kills nothing in this stub and
            // returns 0. DOTween kills every tween on that target or with that id.
            if (targetOrId is not Tween t || t.killed) return 0;
            if (complete) t.Finish(); else t.killed = true;
            return 1;
        }

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
            => Add(new Tweener(() => new TweenValue(getter(), 0, 0, 0), v => setter(v.x), new TweenValue(endValue, 0, 0, 0), duration));

        public static int KillAll(bool complete = false)
        {
            int count = tweens.Count;
            foreach (var t in tweens.ToArray())
                if (complete) t.Finish(); else t.killed = true;
            tweens.Clear();
            return count;
        }

        /// <summary>Called by the engine stand-in once a frame.</summary>
        public static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed) t.Seek(t.elapsed + (t.independentUpdate ? unscaledDeltaTime : deltaTime));
            tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>Tween controls and the UI shortcuts (DOTween's UI module) the flag, dialog and alert screens use.</summary>
    public static class DOTweenModuleUI
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static void Kill(this Tween t, bool complete = false) => DOTween.Kill(t, complete);

        public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.duration * Math.Max(t.loops, 1) : t.duration;

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
            => DOTween.To(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>
        /// The update type is ignored, so every tween advances once a frame from DOTween.Update.
        /// DOTween runs Late, Fixed and Manual tweens at those times instead.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && !t.killed;

        public static void Complete(this Tween t) => t.Finish();

        /// <summary>Tweens play as soon as they are made; this keeps DOTween's call form.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub turns WorldAxisAdd and LocalAxisAdd along the same shortest path to the end
        /// angles as Fast. In DOTween those modes add the value to the current rotation about world
        /// or local axes.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Add(new Tweener(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                mode == RotateMode.FastBeyond360 ? null : (from, to) => new TweenValue(Shortest(to.x - from.x), Shortest(to.y - from.y), Shortest(to.z - from.z), 0)));

        static float Shortest(float a) => ((a % 360f) + 540f) % 360f - 180f;

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add(new Tweener(() => target.localScale, v => target.localScale = v, endValue, duration));

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.Add(new Tweener(() => (Vector3)target.anchoredPosition, v => target.anchoredPosition = (Vector3)v, (Vector3)endValue, duration));

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
            => DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
            => DOTween.To(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => DOTween.To(() => target.volume, v => target.volume = v, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.Add(new Tweener(() => target.color, v => target.color = v, endValue, duration));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Add(new Tweener(() => new TweenValue(target.alpha, 0, 0, 0), v => target.alpha = v.x, new TweenValue(endValue, 0, 0, 0), duration));
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
