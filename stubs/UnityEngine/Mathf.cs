// Stand-in for the Unity engine (UnityEngine): Mathf and Random (System.Random underneath, seedable).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static int Abs(int v) => Math.Abs(v);
        public static float Abs(float v) => Math.Abs(v);
        public static float Ceil(float v) => (float)Math.Ceiling(v);
        public static float Floor(float v) => (float)Math.Floor(v);
        // Unity rounds halves to even, as System.Math.Round does by default.
        public static float Round(float v) => (float)Math.Round(v);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// The sequence comes from System.Random, so a seed gives different values here than it
        /// does in Unity, whose generator is xorshift-based.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }
        // Both ends inclusive.
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);
        public static float Range(float min, float max) => min + (max - min) * value;
        // max excluded; returns min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }
}
