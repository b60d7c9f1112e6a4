// Stand-in for the Unity engine: Mathf and the seedable Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		/// 1 for zero and above, else -1.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }

		/// Rounds halves to even, like Unity.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// Clamps t to 0..1.
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// Wraps t into 0..length.
		public static float Repeat(float t, float length) { return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length); }

		/// Equal within a relative 1e-6, as Unity compares floats.
		public static bool Approximately(float a, float b) {
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}

	/// One shared generator. It starts from a fixed seed so runs repeat; set seed to change it.
	public static class Random
	{
		private static int s_seed;
		private static System.Random s_random = new System.Random(0);

		public static int seed {
			get { return s_seed; }
			set { s_seed = value; s_random = new System.Random(value); }
		}

		/// min inclusive, max exclusive; min when they are equal.
		public static int Range(int min, int max) {
			return (int)(min + (long)(s_random.NextDouble() * ((long)max - min)));
		}

		/// Both ends inclusive.
		public static float Range(float min, float max) {
			return min + (max - min) * (s_random.Next(0x1000001) / 16777216f);
		}
	}
}
