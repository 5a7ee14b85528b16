using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DalvaLor.Misc.Utilities {
   /// <summary>
   /// A collection of useful bit of code for manipulating colours and 
   /// </summary>
   public class ColourUtils {
      /// <summary>
      /// Mixes two colours in HSL space, weighting b by its alpha; the result keeps a's alpha, and
      /// hue is blended linearly with no wrap-around.
      /// </summary>
      public static Color MixHSLUsingAlpha(Color a, Color b) {
         float ha, sa, la, hb, sb, lb, hm, sm, lm, bAmt;

         RGBToHSL(a.R, a.G, a.B, out ha, out sa, out la);
         RGBToHSL(b.R, b.G, b.B, out hb, out sb, out lb);

         // Dividing by 256 rather than 255 means even a fully opaque b gives a weight of 255/256,
         // so a always contributes a little.
         bAmt = (b.A) / 256.0f;

         hm = ha * (1 - bAmt) + hb * bAmt;
         sm = sa * (1 - bAmt) + sb * bAmt;
         lm = la * (1 - bAmt) + lb * bAmt;

         return HSLToColour(hm, sm, lm, a.A);
      }

      /// <summary>
      /// Adds amount to the HSL lightness and clamps it to 0..1; a negative amount darkens, and
      /// hue, saturation and alpha are kept.
      /// </summary>
      public static Color Lighten(Color c, double amount) {
         float h, s, l;
         RGBToHSL(c.R, c.G, c.B, out h, out s, out l);

         l += (float)amount;

         if (l > 1)
            l = 1;

         if (l < 0)
            l = 0;

         return HSLToColour(h, s, l, c.A);
      }

      public static void ColourToHSL(Color col, out float h, out float s, out float l) {
         RGBToHSL(col.R, col.G, col.B, out h, out s, out l);
      }

      public static Color HSLToColour(float h, float s, float l) {
         int r, g, b;

         HSLToRGB(h, s, l, out r, out g, out b);

         return Color.FromArgb(r, g, b);
      }

      public static Color HSLToColour(float h, float s, float l, int a) {
         int r, g, b;

         HSLToRGB(h, s, l, out r, out g, out b);

         return Color.FromArgb(a, r, g, b);
      }


      /// <summary>
      /// Converts an RGB triple to an HSL triple.
      /// Adapted from the ActionScript code provided in Wikipedia.
      /// </summary>
      /// <param name="r">Red component in the range 0 to 255.</param>
      /// <param name="g">Green component in the range 0 to 255.</param>
      /// <param name="b">Blue component in the range 0 to 255.</param>
      /// <param name="h">Resulting Hue component in the range -1 to 5.</param>
      /// <param name="s">Resulting Saturation component in the range 0 to 1.0.</param>
      /// <param name="l">Resulting Lightness component in the range 0 to 1.0.</param>
      public static void RGBToHSL(int r, int g, int b, out float h, out float s, out float l) {
         // Hue here is in sextant units (-1 to 5), not degrees; pure red gives 0, green 2, blue 4.
         h = 0.0f;

         float max, min, d;

         float normalisedR = r / 255.0f;
         float normalisedG = g / 255.0f;
         float normalisedB = b / 255.0f;

         max = Math.Max(normalisedR, Math.Max(normalisedG, normalisedB));
         min = Math.Min(normalisedR, Math.Min(normalisedG, normalisedB));

         l = (max + min) / 2.0f;

         // Greys have no hue, so 0 is returned and saturation is 0.
         if (max == min) {
            s = 0.0f;
            h = 0.0f; // Technically this value is undefined.
         }
         else {
            // The two saturation formulas keep s within 0..1 on either side of mid-lightness.
            if (l <= 0.5) {
               s = (max - min) / (max + min);
            }
            else {
               s = (max - min) / (2 - max - min);
            }

            d = max - min;

            // Red is tested first, so when two channels tie for max the earlier branch wins.
            if (normalisedR == max) {
               // With red as max, the result falls in -1..1, and is negative when blue exceeds
               // green, which is why the range starts at -1.
               h = (normalisedG - normalisedB) / d;
            }
            else if (normalisedG == max) {
               h = 2.0f + (normalisedB - normalisedR) / d;
            }
            else if (normalisedB == max) {
               h = 4.0f + (normalisedR - normalisedG) / d;
            }
         }
      }

      /// <summary>
      /// Converts an HSL trind to an RGB triple.
      /// Adapted from http://www.easyrgb.com/math.html
      /// </summary>
      /// <param name="h">Input Hue component in the range -1 to 5.</param>
      /// <param name="s">Input Saturation component in the range 0 to 1.0.</param>
      /// <param name="l">Input Lightness component in the range 0 to 1.0.</param>
      /// <param name="r">Resulting Red component in the range 0 to 255.</param>
      /// <param name="g">Resulting Green component in the range 0 to 255.</param>
      /// <param name="b">Resulting Blue component in the range 0 to 255.</param>
      public static void HSLToRGB(float h, float s, float l, out int r, out int g, out int b) {
         // Expects hue in the same -1 to 5 units that RGBToHSL produces; values outside that range
         // are not wrapped.
         float m1, m2;
         float normR, normG, normB;

         // Zero saturation is grey, so all three channels equal the lightness.
         if (s == 0.0f) {
            normR = l;
            normG = l;
            normB = l;
         }
         else {
            if (l <= 0.5)
               m2 = l * (1.0f - s);
            else
               m2 = l - s * (1.0f - l);

            m1 = 2.0f * l - m2;

            if (h < 1.0f) {
               normR = m1;
               if (h < 0.0f) {
                  normG = m2;
                  normB = normG - h * (m1 - m2);
               }
               else {
                  normB = m2;
                  normG = h * (m1 - m2) + normB;
               }
            }
            else if (h < 3.0f) {
               normG = m1;
               if (h < 2.0f) {
                  normB = m2;
                  normR = normB - (h - 2) * (m1 - m2);
               }
               else {
                  normR = m2;
                  normB = (h - 2) * (m1 - m2) + normR;
               }
            }
            else {
               normB = m1;
               if (h < 4.0f) {
                  normR = m2;
                  normG = normR - (h - 4) * (m1 - m2);
               }
               else {
                  normG = m2;
                  normR = (h - 4) * (m1 - m2) + normG;
               }
            }
         }

         // Truncates instead of rounding, so a round trip can lose one step per channel, e.g.
         // 0.999 * 255 gives 254.
         r = (int)(normR * 255.0f);
         g = (int)(normG * 255.0f);
         b = (int)(normB * 255.0f);
      }

      /// <summary>
      /// Builds a brush tiling the image with its alpha scaled by transparency (1 keeps it, 0 makes
      /// it invisible).
      /// </summary>
      public static Brush TransparentBrush(Bitmap image, double transparency) {
         float[][] matrixItems ={ 
                        new float[] {1, 0, 0, 0, 0},
                        new float[] {0, 1, 0, 0, 0},
                        new float[] {0, 0, 1, 0, 0},
                        new float[] {0, 0, 0, (float)transparency, 0},
                        new float[] {0, 0, 0, 0, 1}};

         ColorMatrix colorMatrix = new ColorMatrix(matrixItems);

         ImageAttributes imageAtt = new System.Drawing.Imaging.ImageAttributes();
         imageAtt.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

         RectangleF rect = new RectangleF(0, 0, image.Width, image.Height);
         TextureBrush textureBrush = new TextureBrush(image, rect, imageAtt);

         return textureBrush;
      }

      public static Bitmap SinglePixel(Color colour) {
         Bitmap b = new Bitmap(1, 1);
         b.SetPixel(0, 0, colour);
         return b;
      }

      public static Bitmap ColourBitmap(Color colour, Size size) {
         return ColourBitmap(colour, size.Width, size.Height);
      }

      public static Bitmap ColourBitmap(Color colour, int width, int height) {
         // 32bpp ARGB keeps the colour's alpha in the bitmap.
         Bitmap b = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
         Graphics g = Graphics.FromImage(b);
         g.FillRectangle(new SolidBrush(colour), 0, 0, width, height);
         return b;
      }

   }
}
