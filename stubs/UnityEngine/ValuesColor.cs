// Stand-in for Unity's engine: Color, Color32 and Gradient with its colour and alpha keys.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        /// <summary>
        /// Internal here, unlike Unity, where this three-channel constructor (alpha 1) is public.
        /// </summary>
        internal Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1, 1, 1, 1);

        /// <summary>
        /// Internal here; Unity's Color.Lerp is public and clamps t to 0..1 in the same way.
        /// </summary>
        internal static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }

        public override bool Equals(object obj) => obj is Color o && r == o.r && g == o.g && b == o.b && a == o.a;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        /// <summary>
        /// Internal here; Unity's Color32 fields r, g, b and a and its constructor are public.
        /// </summary>
        internal byte r, g, b, a;

        internal Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        static byte B(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        /// <summary>
        /// Internal here, as is the alpha key's constructor; both are public in Unity.
        /// </summary>
        internal GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        internal GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // Colour and alpha are blended separately between their keys (linear blend); outside the keys the end key holds.
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public GradientColorKey[] colorKeys => (GradientColorKey[])colors.Clone();
        public GradientAlphaKey[] alphaKeys => (GradientAlphaKey[])alphas.Clone();

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            colors = (colorKeys ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray();
            alphas = (alphaKeys ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray();
        }

        public Color Evaluate(float time)
        {
            var c = Blend(time, colors.Length, i => colors[i].time, (i, j, t) => Color.Lerp(colors[i].color, colors[j].color, t), Color.white);
            var a = Blend(time, alphas.Length, i => alphas[i].time, (i, j, t) => alphas[i].alpha + (alphas[j].alpha - alphas[i].alpha) * t, 1f);
            return new Color(c.r, c.g, c.b, a);
        }

        // The value at time between the two keys around it (keys sorted by time).
        static T Blend<T>(float time, int n, Func<int, float> at, Func<int, int, float, T> lerp, T none)
        {
            if (n == 0) return none;
            if (time <= at(0)) return lerp(0, 0, 0);
            for (int i = 1; i < n; i++)
                if (time <= at(i))
                {
                    float span = at(i) - at(i - 1);
                    return lerp(i - 1, i, span <= 0 ? 1 : (time - at(i - 1)) / span);
                }
            return lerp(n - 1, n - 1, 0);
        }
    }
}
