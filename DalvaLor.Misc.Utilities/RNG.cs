/*
 * Adds range, integer and chance helpers on top of System.Random, built from its Next and
 * NextDouble.
 */
using System;

namespace DalvaLor.Misc.Utilities
{
   public class RNG : Random
   {
      public RNG() : base() { }
      public RNG(int seed) : base(seed) { }

      public double NextProbability() {
         return NextDouble(0, 1);
      }

      public double NextDouble(double min, double max) {
         return (NextDouble() * (max - min) + min);
      }

      public int NextInt(int max) {
         return Next(max);
      }

      public int NextInt(int min, int max) {
         return min + Next(max - min);
      }

      /// <summary>
      /// A negative n is clamped to 0, and Next(0) and Next(1) both return 0, so any n up to 1 is
      /// always true.
      /// </summary>
      public bool OneInN(int n) {
         return Next(Math.Max(n, 0)) == 0;
      }

      public bool Probability(double p) {
         return NextDouble(0, 1) < p;
      }
   }
}
