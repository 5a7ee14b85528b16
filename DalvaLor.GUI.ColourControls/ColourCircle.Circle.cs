/*
 * Works out the colour circle's layout from the control's size and paints its hue ring into a 32
 * bit ARGB bitmap. Pixels that HueFromPoint places on the ring get the fully saturated hue of
 * their angle; all other pixels are transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using DalvaLor.Misc.Utilities;

namespace DalvaLor.GUI.ColourControls
{
    public partial class ColourCircle
    {
            #region MakeCircleBitmap
            /// <summary>
            /// Fits the hue ring and the saturation/lightness square inside it to the control's size,
            /// and fills circleBitmap with the ring of fully saturated hues.
            /// </summary>
            private void MakeCircleBitmap()
            {
                // Uses the shorter side, but never less than 2 * circleWidth + 4, so the inner
                // circle stays at least 4 pixels wide. For example, 200 x 150 with circleWidth 20
                // gives 150, and 30 x 30 gives 44.
                dimension = Math.Max(Math.Min(Width, Height), 2 * circleWidth + 4);
                centre = new PointF(dimension / 2.0F, dimension / 2.0F);
                outerCircleRect = new Rectangle(0, 0, dimension, dimension);
                innerCircleRect = Rectangle.Inflate(outerCircleRect, -circleWidth, -circleWidth);
                // The distance from the centre to the middle of the ring's width.
                hueIndicatorLength = dimension / 2.0F - circleWidth / 2.0F;
                sampleDimension = circleWidth;

                // The square is the largest that fits inside the ring.
                squareWidth = Math.Max((int)(innerCircleRect.Width / Math.Sqrt(2.0)) - 2, 1);
                // With dimension 150 and circleWidth 20, the inner circle is 110, the square 75
                // and the offset 37.
                squareOffset = (dimension - squareWidth) / 2;
                colourSquareRect = new Rectangle(squareOffset, squareOffset, squareWidth, squareWidth);

                circleBitmap = new Bitmap(dimension, dimension, PixelFormat.Format32bppArgb);
                BitmapData bmpd;
                int[] pixels = Drawing.PixelUtils.Pixels.LockPixData(circleBitmap, ImageLockMode.WriteOnly, out bmpd);
                // Pixels are filled row by row, so index always equals y * dimension + x.
                int index = 0;
                for (int y = 0; y < dimension; y++)
                {
                    for (int x = 0; x < dimension; x++)
                    {
                        // HueFromPoint returns Single.MinValue for points off the ring.
                        if (HueFromPoint(x, y) != Single.MinValue)
                            pixels[index] = ColourUtils.HSLToColour(HueFromAngleOfPoint(x, y), 1.0F, 0.5F).ToArgb();
                        else
                            pixels[index] = Color.Transparent.ToArgb();
                        index++;
                    }
                }
                // Writes the filled array back into the bitmap; nothing reaches circleBitmap until
                // this runs.
                Drawing.PixelUtils.Pixels.UnlockPixData(circleBitmap, pixels, bmpd);
            }
            #endregion
    }
}
