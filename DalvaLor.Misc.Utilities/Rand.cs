/*
 * Static shortcuts that forward each call to one shared RNG, which is created with the default
 * seed when the class is first used.
 */
#region Using directives

using System;

#endregion

namespace DalvaLor.Misc.Utilities
{
   [Serializable]
   public class Rand
   {
      public static RNG RNG { get { return ru; } }
      public static double Next() { return ru.NextDouble(); }
      public static double Next(double min, double max) { return ru.NextDouble(min, max); }
      public static int NextInt(int max) { return ru.NextInt(max); }
      public static int NextInt(int min, int max) { return ru.NextInt(min, max); }
      public static bool OneInN(int n) { return ru.OneInN(n); }
      public static bool Probability(double p) { return ru.Probability(p); }

      static RNG ru = new RNG();
   }
}
