// Stand-in for DOTween's extension methods (DG.Tweening): transform and UI shortcuts, tween settings and controls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.position, e => target.position = Snap(Lerp(from, endValue, e), snapping));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.position.y, e =>
            {
                Vector3 p = target.position;
                float y = from + (endValue - from) * e;
                target.position = new Vector3(p.x, snapping ? (float)Math.Round(y) : y, p.z);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.x, e =>
            {
                Vector3 p = target.localPosition;
                float x = from + (endValue - from) * e;
                target.localPosition = new Vector3(snapping ? (float)Math.Round(x) : x, p.y, p.z);
            });
        }

        /// Fast: each angle takes the shortest way to its end (an end of 360 from 0 does not turn).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is never read: every mode turns as Fast does here, unlike DOTween,
            // where FastBeyond360 and the axis-add modes turn differently.
            Vector3 from = default, delta = default;
            return new Tweener(target, duration, () =>
            {
                from = target.rotation.eulerAngles;
                Vector3 d = endValue - from;
                delta = new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z));
            }, e => { Vector3 r = from + delta * e; target.rotation = Quaternion.Euler(r.x, r.y, r.z); });
        }

        static float Shortest(float d) { d %= 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return d; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return new Tweener(target, duration, () => from = target.localScale, e => target.localScale = Lerp(from, endValue, e));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Shake(target, duration, strength, vibrato, randomness, fadeOut, () => target.localPosition, v => target.localPosition = Snap(v, snapping));

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
            => Shake(target, duration, strength, vibrato, randomness, fadeOut, () => target.localScale, v => target.localScale = v);

        /// Moves through vibrato-per-second random offsets (shrinking when fadeOut) and ends where it started.
        static Tweener Shake(Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = default;
            Vector3[] points = null;
            return new Tweener(target, duration, () =>
            {
                from = get();
                int n = Math.Max(2, (int)(vibrato * duration));
                points = new Vector3[n + 1];
                var rnd = DOTween.random;
                double angle = rnd.NextDouble() * 360.0;
                for (int i = 0; i < n; i++)
                {
                    float k = fadeOut ? (float)(n - i) / n : 1f;
                    double a = angle * Math.PI / 180.0;
                    float z = (float)(rnd.NextDouble() * 2 - 1);
                    points[i] = new Vector3((float)Math.Cos(a) * strength.x * k, (float)Math.Sin(a) * strength.y * k, z * strength.z * k);
                    angle += 180.0 + (rnd.NextDouble() * 2 - 1) * randomness;
                }
                points[n] = Vector3.zero;
            }, e =>
            {
                if (e >= 1f) { set(from); return; }
                float f = Math.Max(0f, e) * (points.Length - 1);
                int i = (int)f;
                Vector3 a = i == 0 ? Vector3.zero : points[i - 1];
                set(from + Lerp(a, points[i], f - i));
            });
        }

        /// Plays the target's tweens backwards to their start; returns how many.
        public static int DOPlayBackwards(this Component target)
        {
            int n = 0;
            foreach (var t in DOTween.tweens)
                if (!t.killed && t.started && (object)t.target == target) { t.backwards = true; t.complete = false; t.paused = false; n++; }
            return n;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default;
            return new Tweener(target, duration, () => from = target.color, e => target.color = new Color(
                from.r + (endValue.r - from.r) * e, from.g + (endValue.g - from.g) * e, from.b + (endValue.b - from.b) * e, from.a + (endValue.a - from.a) * e));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, e =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * e;
                target.color = c;
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.fillAmount, e => target.fillAmount = from + (endValue - from) * e);
        }
    }

    public static class TweenExtensions
    {
        public static bool IsComplete(this Tween t) => t != null && !t.killed && t.complete;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Complete();
            t.killed = true;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { s.lastInsert = s.duration; s.Insert(s.duration, t); return s; }

        public static Sequence Join(this Sequence s, Tween t) { s.Insert(s.lastInsert, t); return s; }

        public static Sequence AppendInterval(this Sequence s, float interval) { s.lastInsert = s.duration; s.Extend(s.duration + interval); return s; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
    }
}
