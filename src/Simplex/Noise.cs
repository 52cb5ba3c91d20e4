/*
 * Gives one-dimensional simplex noise: each integer point gets a gradient picked through a seeded
 * shuffle of 0..255, and Generate blends the two points around x with quartic falloffs. Setting
 * Seed rebuilds the shuffle for every later call.
 */
using System;

namespace Simplex
{
    /*
     * One-dimensional simplex noise with a seedable permutation: Generate gives a smooth value in
     * about -1..1 for a coordinate.
     */
    public static class Noise
    {
        private static byte[] perm = MakePermutation(0);

        public static int Seed
        {
            set { perm = MakePermutation(value); }
        }

        private static byte[] MakePermutation(int seed)
        {
            var p = new byte[256];
            for (int i = 0; i < 256; i++) p[i] = (byte)i;
            var random = new Random(seed);
            for (int i = 255; i > 0; i--)
            {
                // Fisher–Yates: each slot swaps with a random slot at or below it, so every
                // ordering can come out.
                int j = random.Next(i + 1);
                byte t = p[i];
                p[i] = p[j];
                p[j] = t;
            }
            var doubled = new byte[512];
            for (int i = 0; i < 512; i++) doubled[i] = p[i & 255];
            return doubled;
        }

        public static float Generate(float x)
        {
            // Floor, not truncation, so a negative x such as -0.3 uses points -1 and 0.
            int i0 = (int)Math.Floor(x);
            int i1 = i0 + 1;
            float x0 = x - i0;
            float x1 = x0 - 1f;
            float t0 = 1f - x0 * x0;
            t0 *= t0;
            float n0 = t0 * t0 * Grad(perm[i0 & 0xff], x0);
            float t1 = 1f - x1 * x1;
            t1 *= t1;
            float n1 = t1 * t1 * Grad(perm[i1 & 0xff], x1);
            return 0.395f * (n0 + n1);
        }

        private static float Grad(int hash, float x)
        {
            int h = hash & 15;
            // The low three bits give a magnitude of 1 to 8, and bit 8 flips the sign, so hash 11
            // gives -4.
            float grad = 1f + (h & 7);
            if ((h & 8) != 0) grad = -grad;
            return grad * x;
        }
    }
}
