// Stand-in for DOTween (DG.Tweening): tweens advance on the engine's frame clock, land on their end
// values, then run their callbacks. Linear easing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum UpdateType { Normal, Late, Fixed, Manual }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool independentUpdate, killed, begun;
        public TweenCallback onComplete;

        /// <summary>Sets the value for a position inside loop number <paramref name="loop"/> (0..1).</summary>
        internal abstract void Apply(float t, int loop);
        internal abstract void Begin();

        public bool IsActive() => !killed;

        public void Kill(bool complete = false)
        {
            if (killed) return;
            killed = true;
            if (complete)
            {
                Apply(1f, Math.Max(loops, 1) - 1);
                onComplete?.Invoke();
            }
        }

        internal void Advance(float dt)
        {
            if (!begun) { begun = true; Begin(); }
            elapsed += dt;
            int loop = duration <= 0 ? int.MaxValue : (int)(elapsed / duration);
            if (loops >= 0 && loop >= loops)
            {
                killed = true;
                Apply(1f, loops - 1);
                onComplete?.Invoke();
                return;
            }
            float t = elapsed / duration - loop;
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t, loop);
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        readonly bool beyond360;
        Vector3 start, change;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, bool beyond360)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.beyond360 = beyond360;
        }

        internal override void Begin()
        {
            start = getter();
            change = endValue - start;
            if (!beyond360) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
        }

        static float Shortest(float a) => ((a % 360f) + 540f) % 360f - 180f;

        internal override void Apply(float t, int loop)
        {
            Vector3 from = loopType == LoopType.Incremental ? start + change * loop : start;
            setter(from + change * t);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        public static int KillAll(bool complete = false)
        {
            int count = tweens.Count;
            foreach (var t in tweens.ToArray()) t.Kill(complete);
            tweens.Clear();
            return count;
        }

        /// <summary>Called by the engine stand-in once a frame.</summary>
        public static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed) t.Advance(t.independentUpdate ? unscaledDeltaTime : deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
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
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Add(new Tweener(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode == RotateMode.FastBeyond360));
    }
}
