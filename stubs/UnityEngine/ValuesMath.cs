// Stand-in for Unity's engine: Mathf, Random, Rect and LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        // Halves go to the even number, as in Unity.
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        internal static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        // Starts the sequence again from seed (the tests' and the host's Engine.Reset).
        internal static void Seed(int seed) => rng = new System.Random(seed);

        // Both ends can come out.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // max is never returned; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return rng.Next(minInclusive, maxExclusive);
        }
    }

    public struct Rect
    {
        internal float x, y;
        float w, h;

        internal Rect(float x, float y, float width, float height) { this.x = x; this.y = y; w = width; h = height; }

        public float width => w;
        public float height => h;
        internal float xMin => x;
        internal float yMin => y;
        internal float xMax => x + w;
        internal float yMax => y + h;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, w, h);
    }

    public struct LayerMask
    {
        int mask;

        // The project's layer names (Unity's built-in ones and the game's own).
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5, ["Wall"] = 9,
        };

        public int value => mask;

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        // -1 for a name no layer has.
        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out var l) ? l : -1;
    }
}
