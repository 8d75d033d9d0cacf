// Stand-in for a third-party noise helper that no package serves: classic 3D Perlin noise in 0..1.
using System;

namespace Util {
	public static class Noise {
		static readonly int[] p = new int[512];

		static Noise() {
			int[] perm = new int[256];
			for (int i = 0; i < 256; i++) perm[i] = i;
			System.Random random = new System.Random(0);
			for (int i = 255; i > 0; i--) {
				int j = random.Next(i + 1);
				(perm[i], perm[j]) = (perm[j], perm[i]);
			}
			for (int i = 0; i < 512; i++) p[i] = perm[i & 255];
		}

		public static float GetNoise(double x, double y, double z) {
			int X = (int)Math.Floor(x) & 255, Y = (int)Math.Floor(y) & 255, Z = (int)Math.Floor(z) & 255;
			x -= Math.Floor(x);
			y -= Math.Floor(y);
			z -= Math.Floor(z);
			double u = Fade(x), v = Fade(y), w = Fade(z);
			int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z, B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
			double n = Lerp(w,
				Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)), Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
				Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)), Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
			return (float)Math.Clamp((n + 1) / 2, 0, 1);
		}

		static double Fade(double t) {
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		static double Lerp(double t, double a, double b) {
			return a + t * (b - a);
		}

		static double Grad(int hash, double x, double y, double z) {
			int h = hash & 15;
			double u = h < 8 ? x : y, v = h < 4 ? y : h == 12 || h == 14 ? x : z;
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}
