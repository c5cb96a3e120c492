// Stand-in for the Unity engine's Mathf (headless build).
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static float DeltaAngle(float current, float target)
		{
			float d = target - current;
			d -= (float)Math.Floor(d / 360f) * 360f;
			if (d > 180f) d -= 360f;
			return d;
		}

		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float d = DeltaAngle(current, target);
			// Returns current plus the wrapped gap, not target itself as Unity does: current 350,
			// target 10 gives 370 here, 10 in Unity.
			if (-maxDelta < d && d < maxDelta) return current + d;
			return current + Math.Sign(d) * maxDelta;
		}

		public static float PerlinNoise(float x, float y)
		{
			double fx = Math.Floor(x), fy = Math.Floor(y);
			int ix = (int)fx, iy = (int)fy;
			double dx = x - fx, dy = y - fy;
			double u = Fade(dx), v = Fade(dy);
			double n00 = Grad(ix, iy, dx, dy), n10 = Grad(ix + 1, iy, dx - 1, dy);
			double n01 = Grad(ix, iy + 1, dx, dy - 1), n11 = Grad(ix + 1, iy + 1, dx - 1, dy - 1);
			double n0 = n00 + (n10 - n00) * u, n1 = n01 + (n11 - n01) * u;
			double n = n0 + (n1 - n0) * v;
			// Clamped to 0..1 from its own gradient noise, so values differ from Unity's, which
			// may also fall slightly outside 0..1.
			return Clamp01((float)(0.5 + n * 0.7071));
		}

		static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }

		static double Grad(int ix, int iy, double dx, double dy)
		{
			uint h = (uint)ix * 73856093u ^ (uint)iy * 19349663u;
			h ^= h >> 13; h *= 0x5bd1e995u; h ^= h >> 15;
			double a = (h & 0xFFFF) / 65536.0 * 2.0 * Math.PI;
			return Math.Cos(a) * dx + Math.Sin(a) * dy;
		}
	}
}
