// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and the hidden object that drives them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>
    /// Only nine eases exist here. DOTween's Ease has many more, such as OutCubic and InSine, so
    /// code that uses them will not build against this stub.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, InOutCubic, InOutCirc, InBounce, OutBounce, InOutBounce, InElastic }

    /// <summary>
    /// Only Fast is defined here. DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    /// A timed change of a value. Position is the time inside the current loop.
    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal UnityEngine.Object target;
        internal float duration, position;
        internal int loops = 1, loopsDone;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, started, complete, killed, backwards, paused, inSequence;

        internal bool TargetGone => (object)target != null && target == null;

        internal virtual void Startup() { }
        internal abstract void Render(float pos);

        /// Renders at pos, starting the tween first if needed; used by a parent sequence.
        internal void Goto(float pos)
        {
            if (killed || TargetGone) return;
            if (!started) { started = true; Startup(); }
            position = pos;
            Render(pos);
            onUpdate?.Invoke();
            if (pos >= duration && !complete) { complete = true; onComplete?.Invoke(); }
        }

        /// Advances a tween that the driver plays (not inside a sequence).
        internal void Tick(float dt)
        {
            if (!started) { started = true; Startup(); }
            if (backwards)
            {
                position = Math.Max(0f, position - dt);
                Render(position);
                onUpdate?.Invoke();
                if (position <= 0f) paused = true;
                return;
            }
            position += dt;
            while (position >= duration && !complete)
            {
                if (duration > 0f && (loops < 0 || loopsDone + 1 < loops)) { loopsDone++; Restart(); position -= duration; }
                else { position = duration; complete = true; }
            }
            Render(position);
            onUpdate?.Invoke();
            if (complete)
            {
                onComplete?.Invoke();
                if (autoKill) killed = true;
            }
        }

        internal virtual void Restart() { Render(duration); }

        /// <summary>
        /// Unlike DOTween, this Complete also runs on tweens with infinite loops. It also never
        /// kills an auto-kill tween, so the tween stays in the list, where Step skips it as
        /// complete.
        /// </summary>
        internal void Complete()
        {
            if (complete || killed) return;
            if (!started) { started = true; Startup(); }
            position = duration; complete = true;
            Render(duration);
            onComplete?.Invoke();
        }
    }

    /// A tween of one value between its start (read when it starts playing) and its end.
    public sealed class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration, Action start, Action<float> set)
        {
            this.target = target; this.duration = Math.Max(0f, duration); this.start = start; this.set = set;
            DOTween.Add(this);
        }

        internal override void Startup() => start?.Invoke();
        internal override void Render(float pos) => set(DOTween.Evaluate(ease, duration <= 0f ? 1f : pos / duration));
    }

    /// Tweens placed on a timeline: Append after the previous, Join alongside the last appended.
    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal float lastInsert;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal void Insert(float at, Tween t)
        {
            if (killed || t == null || t.inSequence) return;
            t.inSequence = true;
            DOTween.tweens.Remove(t);
            items.Add((at, t));
            Extend(at + t.duration);
        }

        /// Lengthens the timeline; a finished sequence that is kept alive plays on into the new part.
        internal void Extend(float end)
        {
            if (end <= duration) return;
            duration = end;
            if (complete && loops >= 0) { complete = false; position = Math.Min(position, duration); }
        }

        internal override void Render(float pos)
        {
            foreach (var (at, t) in items.ToArray())
                if (pos >= at && !t.killed)
                {
                    float local = pos >= duration ? t.duration : Math.Min(pos - at, t.duration); // (at + d) - at may round below d
                    if (!t.started || local != t.position || !t.complete) t.Goto(local);
                }
        }

        /// Starting a new loop: plays what is left, then puts every tween back at its start, last ones first.
        internal override void Restart()
        {
            Render(duration);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (!t.started || t.killed || t.TargetGone) continue;
                t.complete = false; t.position = 0f; t.Render(0f);
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Driver driver;
        internal static System.Random random = new System.Random(0);

        static DOTween() { UnityStub.Engine.Resetting += () => { tweens.Clear(); random = new System.Random(0); }; }

        internal sealed class Driver : MonoBehaviour
        {
            void Update() => Step(Time.deltaTime);
        }

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<Driver>();
            }
            tweens.Add(t);
        }

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.TargetGone) t.killed = true;
                if (t.killed || t.paused || t.complete || t.inSequence) continue;
                t.Tick(dt);
            }
            tweens.RemoveAll(t => t.killed || t.inSequence);
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int from = 0;
            return new Tweener(null, duration, () => from = getter(), e => setter((int)Math.Round(from + (endValue - from) * (double)e)));
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
            => new Tweener(null, duration, null, e => setter(startValue + (endValue - startValue) * e));

        /// Eased fraction of t in [0, 1] (may leave [0, 1] for elastic eases).
        internal static float Evaluate(Ease ease, float t)
        {
            if (t >= 1f) return 1f;
            if (t <= 0f) return 0f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                                    : ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : OutBounce(2f * t - 1f) / 2f + 0.5f;
                case Ease.InElastic:
                    {
                        const float p = 0.3f; float s = p / 4f; t -= 1f;
                        return -(float)(Math.Pow(2, 10 * t) * Math.Sin((t - s) * (2 * Math.PI) / p));
                    }
                default: return -t * (t - 2f); // OutQuad
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
