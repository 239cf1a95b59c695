// Stand-in for UnityEngine's Mathf: the float helpers the game's scripts call (Abs, Clamp,
// Clamp01, Min, Max, Lerp, trigonometry, Floor, FloorToInt, CeilToInt, Pow, PerlinNoise).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				return min;
			return value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				return min;
			return value > max ? max : value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		// Gradient noise over the plane, smooth, repeating every 256 units, about 0..1.
		public static float PerlinNoise(float x, float y)
		{
			// The permutation table is this stub's own shuffle, so the same coordinates give other
			// noise values than Unity's PerlinNoise.
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255;
			yi &= 255;
			float u = Fade(xf), v = Fade(yf);
			float n00 = Grad(Perm[Perm[xi] + yi], xf, yf);
			float n10 = Grad(Perm[Perm[xi + 1] + yi], xf - 1f, yf);
			float n01 = Grad(Perm[Perm[xi] + yi + 1], xf, yf - 1f);
			float n11 = Grad(Perm[Perm[xi + 1] + yi + 1], xf - 1f, yf - 1f);
			float n0 = n00 + (n10 - n00) * u;
			float n1 = n01 + (n11 - n01) * u;
			return ((n0 + (n1 - n0) * v) + 1f) * 0.5f;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		// One of eight directions picked by the hash.
		static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				case 3: return -x - y;
				case 4: return x;
				case 5: return -x;
				case 6: return y;
				default: return -y;
			}
		}

		// A fixed shuffle of 0..255, twice over so lookups need no wrapping.
		static readonly int[] Perm = MakePermutation();

		static int[] MakePermutation()
		{
			int[] p = new int[256];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			System.Random rng = new System.Random(1);
			for (int i = 255; i > 0; i--)
			{
				int j = rng.Next(i + 1);
				int t = p[i]; p[i] = p[j]; p[j] = t;
			}
			int[] twice = new int[513];
			for (int i = 0; i < 513; i++)
				twice[i] = p[i & 255];
			return twice;
		}
	}
}
