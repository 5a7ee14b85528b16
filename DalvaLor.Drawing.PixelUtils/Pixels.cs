using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;


namespace DalvaLor.Drawing.PixelUtils {
    /// <summary>
    /// Functions to extract pixel data from bitmap, or find bitmaps within bitmaps.
    /// </summary>
    public class Pixels {
        private Pixels() {}

        /// <summary>
        /// Shared 1x1 bitmap; every caller of GenericBitmap and GenericGraphics gets this same
        /// instance, so disposing it breaks all later callers.
        /// </summary>
        private static Bitmap genericBitmap = new Bitmap(1, 1);

        /// <summary>
        /// Returns a generic bitmap which we will average use when we need a graphics!
        /// </summary>
        public static Bitmap GenericBitmap {
            get {
                return genericBitmap;
            }
        }

        /// <summary>
        /// Returns a "generic" graphics derived from GenericBitmap
        /// </summary>
        public static Graphics GenericGraphics {
            get {
                // Each read creates a new Graphics over the shared bitmap; the caller owns it and
                // should dispose it.
                return Graphics.FromImage(GenericBitmap);
            }
        }

        /// <summary>
        /// Representation of nothing for a point.
        /// </summary>
        public readonly static Point NoPoint = new Point(-1,-1);

        /// <summary>
        /// Returns an int array containing a pixel for each int.
        /// </summary>
        /// <remarks>
        /// Pixels is stored in ARGB, we should be using this consistently.
        /// </remarks>
        public static int[] PixData(Bitmap a) {
            return PixData(a, new Rectangle(0, 0, a.Width, a.Height));
        }

        /// <summary>
        /// Returns an int array containing a pixel for each int, limited to the specified Rectangle.
        /// </summary>
        public static int[] PixData(Bitmap a, Rectangle aRect) {
            // A read-only lock copies the rectangle and unlocks at once.
            BitmapData aBd;
            return LockPixData(a, aRect, ImageLockMode.ReadOnly, out aBd);
        }

        /// <summary>
        /// Returns an int array containing a pixel for each int, and locks the image data for you to manipulate it with.
        /// </summary>
        public static int[] LockPixData(Bitmap a, ImageLockMode lockMode, out BitmapData aBd) {
            return LockPixData(a, new Rectangle(0, 0, a.Width, a.Height), lockMode, out aBd);
        }

        /// <summary>
        /// Returns an int array containing a pixel for each int for the specified rectangle, and locks the image data for you to manipulate it with.
        /// </summary>
        public static int[] LockPixData(Bitmap a, Rectangle aRect, ImageLockMode lockMode, out BitmapData aBd) {
            // In ReadWrite or WriteOnly mode the bitmap stays locked on return; the caller must
            // pass aBd to UnlockPixData, or later LockBits calls on this bitmap fail.
            aBd = a.LockBits( aRect, lockMode, PixelFormat.Format32bppArgb);

            int[] aData = new int[aRect.Width * aRect.Height];

            // WriteOnly skips the read, so the returned array is all zeros rather than the image
            // contents.
            // Locking as 32bpp ARGB converts from any source format, so each int is one pixel
            // regardless of how the bitmap is stored. Rows are read one at a time: the stride is
            // the whole bitmap's row when the bitmap is already 32bpp ARGB, so a narrower
            // rectangle's rows are not contiguous.
            if ( lockMode != ImageLockMode.WriteOnly ) {
                for (int row = 0; row < aRect.Height; row++) {
                    Marshal.Copy(new IntPtr(aBd.Scan0.ToInt64() + (long)row * aBd.Stride), aData, row * aRect.Width, aRect.Width);
                }
            }

            // ReadOnly unlocks at once and sets aBd to null, so it must not be passed to
            // UnlockPixData.
            if (lockMode == ImageLockMode.ReadOnly ) {
                a.UnlockBits(aBd);
                aBd = null;
            }
            return aData;
        }

        /// <summary>
        /// Returns a byte array containing a pixel for each byte, and locks the image data for you to manipulate it with.
        /// </summary>
        public static byte[] LockPixData8bpp(Bitmap a, ImageLockMode lockMode, out BitmapData aBd) {
            return LockPixData8bpp(a, new Rectangle(0, 0, a.Width, a.Height), lockMode, out aBd);
        }

        /// <summary>
        /// Returns a byte array containing a pixel for each byte for the specified rectangle, and locks the image data for you to manipulate it with.
        /// </summary>
        public static byte[] LockPixData8bpp(Bitmap a, Rectangle aRect, ImageLockMode lockMode, out BitmapData aBd) {
            // 8bpp rows are padded to a multiple of four bytes, so for widths not divisible by 4
            // the stride exceeds Width; rows are copied one at a time to line up.
            aBd = a.LockBits( aRect, lockMode, PixelFormat.Format8bppIndexed);

            byte[] aData = new byte[aRect.Width * aRect.Height];

            if ( lockMode != ImageLockMode.WriteOnly ) {
                for (int row = 0; row < aRect.Height; row++) {
                    Marshal.Copy(new IntPtr(aBd.Scan0.ToInt64() + (long)row * aBd.Stride), aData, row * aRect.Width, aRect.Width);
                }
            }

            if (lockMode == ImageLockMode.ReadOnly ) {
                a.UnlockBits(aBd);
                aBd = null;
            }
            return aData;
        }

        /// <summary>
        /// Sets the pixel data for the specified image with a one-byte-per-pixel image.
        /// </summary>
        public static void SetPixData( Bitmap a, byte[] data ) {

            Rectangle aRect = new Rectangle(0, 0, a.Width, a.Height);
            // The image is locked before the length check, so when that check throws, the bitmap
            // is left locked.
            BitmapData aBd = a.LockBits( aRect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

            if ( data.Length != a.Width * a.Height ) {
                throw new ApplicationException("Wrong length for bitmap data!");
            }
            // Rows are padded to the stride, e.g. width 10 gives stride 12; each 10-byte source
            // row is copied to offset row*12 so rows line up in the locked buffer.
            if ( aBd.Stride != a.Width ) {
                byte[] newData = new byte[aRect.Height * aBd.Stride];
                for (int row = 0; row < a.Height; row++) {
                    Array.Copy(data, row * a.Width, newData, row*aBd.Stride, a.Width);
                }
                data = newData;
            }
            Marshal.Copy(data, 0, aBd.Scan0, data.Length);
            a.UnlockBits(aBd);
        }

        /// <summary>
        /// Unlocks the data array back to the image.
        /// </summary>
        public static void UnlockPixData(Bitmap a, int[] aData, BitmapData aBd) {
            // aData must hold the same pixel count and format that was locked; it is written back
            // a row of the locked width at a time, following the stride.
            for (int row = 0; row < aBd.Height; row++) {
                Marshal.Copy(aData, row * aBd.Width, new IntPtr(aBd.Scan0.ToInt64() + (long)row * aBd.Stride), aBd.Width);
            }
            a.UnlockBits(aBd);
        }

        /// <summary>
        /// Unlocks the data array back to the image.
        /// </summary>
        public static void UnlockPixData8bpp(Bitmap a, byte[] aData, BitmapData aBd) {
            for (int row = 0; row < aBd.Height; row++) {
                Marshal.Copy(aData, row * aBd.Width, new IntPtr(aBd.Scan0.ToInt64() + (long)row * aBd.Stride), aBd.Width);
            }
            a.UnlockBits(aBd);
        }

        /// <summary>
        /// Checks if Pixel Data arrays are equal.
        /// </summary>
        public static bool PixDataEqual(int[] aData, int[] bData) {
            // Only aData.Length elements are compared; a longer bData counts as equal if its
            // prefix matches, and a shorter one throws IndexOutOfRangeException.
            for (int i = 0; i < aData.Length; i++) {
                if (aData[i] != bData[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// A method to strip all but the top three bits per byte (channel) out of a pixel.
        /// </summary>
        public static Color ReducedBits(Color col) {
            // 0xE0 keeps the top three bits of each of A, R, G and B, e.g. 0xFF3A7FC1 becomes
            // 0xE02060C0; unchecked is needed because the constant exceeds int.MaxValue.
            return Color.FromArgb ( col.ToArgb() & unchecked((int)0xE0E0E0E0) );
        }

        /// <summary>
        /// A method to strip all but the top three bits per byte (channel) out of a pixel.
        /// </summary>
        public static Bitmap ReduceBits(Bitmap bmp) {
            return Pixels.Process( bmp, new BitReducer() );
        }

        /// <summary>
        /// A method to replace all colours with specified colour replaceOthersWith, keeping all those passed in keepColours.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, Hashtable keepColours, int replaceOthersWith) {
            return Pixels.Process( bmp, new Masker( keepColours, replaceOthersWith ) );
        }
        /// <summary>
        /// A method to replace all colours with specified colour replaceOthersWith, keeping all that match keepColour.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, int keepColour, int replaceOthersWith) {
            // Keys are boxed ints from ToArgb, so lookups in Masker match because data[i] is also
            // a boxed int of the same value.
            Hashtable keepColours = new Hashtable();
            keepColours[keepColour] = true;
            return Mask( bmp, keepColours, replaceOthersWith );
        }
        /// <summary>
        /// A method to replace all colours with specified colour replaceOthersWith, keeping all that match keepColour.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, Color keepColour, Color replaceOthersWith) {
            return Mask(bmp, keepColour.ToArgb(), replaceOthersWith.ToArgb());
        }

        /// <summary>
        /// A method to replace all colours with specified colour replaceOthersWith, keeping all those passed in keepColours.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, Hashtable keepColours, int replaceOthersWith, int replaceKeepWith) {
            return Pixels.Process( bmp, new Masker( keepColours, replaceOthersWith, replaceKeepWith ) );
        }
        /// <summary>
        /// A method to replace replaceKeepWith all replaceOthersWith, keeping all that match keepColour.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, int keepColour, int replaceOthersWith, int replaceKeepWith) {
            Hashtable keepColours = new Hashtable();
            keepColours[keepColour] = true;
            return Mask( bmp, keepColours, replaceOthersWith, replaceKeepWith );
        }
        /// <summary>
        /// A method to replace all colours with specified colour replaceOthersWith, keeping all that match keepColour.
        /// </summary>
        public static Bitmap Mask(Bitmap bmp, Color keepColour, Color replaceOthersWith, Color replaceKeepWith ) {
            return Mask(bmp, keepColour.ToArgb(), replaceOthersWith.ToArgb(), replaceKeepWith.ToArgb() );
        }

        /// <summary>
        /// A method to run a process over all the pixels in an image, using any algorithm desired.
        /// The format of the image is 32bpp ARGB.
        /// </summary>
        public static Bitmap Process(Bitmap bmp, ImageProcessor proc ) {
            // Works on a 32bpp ARGB copy, so the input bitmap is never modified and the caller
            // owns the returned bitmap.
            Bitmap processed = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), PixelFormat.Format32bppArgb) as Bitmap;
            BitmapData data = processed.LockBits(new Rectangle(0, 0, processed.Width, processed.Height), 
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            int[] pixels = new int[data.Width * data.Height];
            // Flat copy of Width*Height ints; no stride handling is needed because 32bpp rows have
            // no padding.
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);

            proc.Process( pixels, data.Width, data.Height );

            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            processed.UnlockBits( data );

            return processed;
        }

        /// <summary>
        /// Checks if bitmap areas are equal.
        /// </summary>
        public static bool IsEqual(Bitmap a, Bitmap b, Rectangle aRect, Rectangle bRect) {
            // Areas of different size are unequal before any pixel is read.
            if (aRect.Width != bRect.Width || aRect.Height != bRect.Height) {
                return false;
            }
            int[] aData = PixData(a, aRect);
            int[] bData = PixData(b, bRect);
            return PixDataEqual(aData, bData);
        }

        /// <summary>
        /// Checks if two images are equal
        /// </summary>
        /// <remarks>
        /// Uses fast lookup for Bitmaps, otherwise saves to count.
        /// </remarks>
        public static bool IsEqual(Image a, Image b) {
            // Size check first; for Bitmaps this also guarantees both arrays have equal length for
            // PixDataEqual.
            if (a.Width != b.Width || a.Height != b.Height)
                return false;

            if (a is Bitmap && b is Bitmap) {
                Bitmap aB = a as Bitmap;
                Bitmap bB = b as Bitmap;
                int[] aData = PixData(aB, new Rectangle(0, 0, a.Width, a.Height));
                int[] bData = PixData(bB, new Rectangle(0, 0, b.Width, b.Height));
                return PixDataEqual(aData, bData);
            }

            bool success = true;
            MemoryStream ms1= new MemoryStream();
            MemoryStream ms2= new MemoryStream();

            a.Save(ms1, System.Drawing.Imaging.ImageFormat.Bmp);
            b.Save(ms2, System.Drawing.Imaging.ImageFormat.Bmp);
            // GetBuffer returns the whole internal buffer, including unused capacity past the
            // written length, and that spare capacity is compared as well.
            byte[] i1 = ms1.GetBuffer();
            byte[] i2 = ms2.GetBuffer();

            if (i1.Length != i2.Length) {
                success = false;
            } else {
                int outer = i1.Length - 1;

                for (int i = 0; i <= outer; i++) {
                    if (i1[i] != i2[i]) {
                        success = false;
                        break;
                    }
                }
            }

            ms1.Close();
            ms2.Close();
            
            return success;
        }

        /// <summary>
        /// Returns the top-left corner of small within big.  NoPoint if nothing found.
        /// </summary>
        /// <remarks>
        /// Fast optimized with dynamic variables outside the inner loops.
        /// </remarks>
        public static Point PixDataContains(int[] big, Size bigSize, int[] small, Size smallSize) {
            // If small is larger than big in either dimension, no position can fit it.
            if (bigSize.Width < smallSize.Width) { return NoPoint; }
            if (bigSize.Height < smallSize.Height) { return NoPoint; }

            // Row-major scan, so the first match found is the topmost one and, within that row,
            // the leftmost one.
            for (int bigRow = 0; bigRow <= (bigSize.Height - smallSize.Height); bigRow++) {
                for (int bigCol = 0; bigCol <= (bigSize.Width - smallSize.Width); bigCol++) {
                    bool match = true;

                    for (int smallRow = 0; smallRow < smallSize.Height && match != false; smallRow++) {
                        // Both arrays are flat row-major with width as the row length; e.g. big
                        // width 100, bigRow 2, smallRow 1, bigCol 5 gives index 305.
                        int bigPos = (bigRow + smallRow) * bigSize.Width + bigCol;
                        int smallPos = smallRow * smallSize.Width;

                        for (int smallCol = 0; smallCol < smallSize.Width && match != false; smallCol++) {
                            if (big[bigPos] != small[smallPos])
                                match = false;
                            bigPos++;
                            smallPos++;
                        }
                    }
                    if (match)
                        return new Point(bigCol, bigRow);
                }
            }

            return NoPoint;
        }

        /// <summary>
        /// Returns the top-left corner of the subimage small within big.  NoPoint if nothing found.
        /// </summary>
        public static Point Contains(Bitmap big, Bitmap small) {
            int[] bigData = PixData(big);
            int[] smallData = PixData(small);
            return PixDataContains(bigData, big.Size, smallData, small.Size);
        }

        /// <summary>
        /// Generates a crude checksum for the entire pixel array
        /// </summary>
        public static long HashFor(int[] pixData) {
            long ret = 0;
            for (int i = 0; i < pixData.Length; i++) {
                // Int32.GetHashCode returns the value itself, so this is the plain sum of ARGB
                // values widened to long; it is order-insensitive, and swapped pixels hash alike.
                ret += pixData[i].GetHashCode();
            }
            return ret;
        }

        /// <summary>
        /// Generates a crude checksum for the specified area of the data
        /// </summary>
        public static long HashFor(int[] pixData, Rectangle r, int stride) {
            long ret = 0;
            for (int row = r.Top; row < r.Bottom; row++) {
                // r is in pixel coordinates and stride is the row length in pixels, not bytes.
                int pos = row * stride + r.Left;
                for (int col = r.Left; col < r.Right; col++) {
                    ret += pixData[pos].GetHashCode();
                    pos++;
                }
            }
            return ret;
        }

        /// <summary>
        /// Generates a crude checksum for the entire image
        /// </summary>
        public static long HashFor(Image a) {
            if (a is Bitmap) {
                int[] pixData = Pixels.PixData(a as Bitmap, new Rectangle(0, 0, a.Width, a.Height));
                return Pixels.HashFor(pixData);
            } else {
                throw new ApplicationException("Can't get hash for non-bitmap!");
            }
        }
        /// <summary>
        /// Generates a crude checksum for the specified area of the image
        /// </summary>
        public static long HashFor(Image a, Rectangle r) {
            if (a is Bitmap) {
                // The whole image is read and r is applied afterwards with the image width as
                // stride; r must lie inside the image.
                int[] pixData = Pixels.PixData(a as Bitmap);
                return Pixels.HashFor(pixData, r, a.Width);
            } else {
                throw new ApplicationException("Can't get hash for non-bitmap!");
            }
        }

        /// <summary>
        /// Given an image, moving left-to-right, returns the first column where there's a colour other than the provided one.
        /// </summary>
        public static int FindColumnContainingOtherColour(Bitmap bmp, int startCol, Color col) {
            int colVal = col.ToArgb();
            // Returns -1 when every column from startCol onward is entirely col, including when
            // startCol is at or past Width.
            for (int pos = startCol; pos < bmp.Width; pos++) {
                for (int i = 0; i < bmp.Height; i++) {
                    if (bmp.GetPixel(pos, i).ToArgb() != colVal) {
                        return pos;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Given an image, moving left-to-right, returns the first column where there's a colour other than the provided one.
        /// We are interested in columns that don't connect to the specified colour diagonally, only orthogonally.
        /// </summary>
        public static int FindColumnNotContainingConnectingOtherColour(Bitmap bmp, int startCol, Color col) {
            int colVal = col.ToArgb();
            for (int pos = startCol; pos < bmp.Width; pos++) {
                bool bad = false;

                for (int i = 0; i < bmp.Height; i++) {
                    if (bmp.GetPixel(pos, i).ToArgb() != colVal) {
                        // A differing pixel is allowed only when its left, upper-left and
                        // lower-left neighbours are all col, meaning nothing connects to the
                        // previous column; at the top and bottom edges the missing diagonal counts
                        // as col.
                        if ( i <= 0 || bmp.GetPixel(pos - 1, i - 1).ToArgb() == colVal ) {
                            if ( bmp.GetPixel(pos - 1, i).ToArgb() == colVal ) {
                                if ( i >= bmp.Height - 1 ) {
                                    continue;
                                }
                                if ( bmp.GetPixel(pos - 1, i + 1).ToArgb() == colVal ) {
                                    continue;
                                }
                            }
                        }

                        bad = true;
                        break;
                    }
                }

                if (! bad) {
                    return pos;
                }
            }

            // Returns Width, not -1, when no such column exists, so the block then reaches the
            // right edge.
            return bmp.Width;
        }

        /// <summary>
        /// Extracts a "block" from an image starting from a specified column.  Moves startCol to be after the block.
        /// </summary>
        public static Bitmap FindBlockContainingOtherColour(Bitmap bmp, ref int startCol, Color col) {
            int colVal = col.ToArgb();
            startCol = FindColumnContainingOtherColour(bmp, startCol, col);
            if (startCol == -1) { return null; }

            // Searching from startCol+1 gives every block at least one column of width.
            int endCol = FindColumnNotContainingConnectingOtherColour(bmp, startCol+1, col);

            // Wow, this'll be slow on large images...
            int minRow = -1;
            // minRow is the first row in columns startCol to endCol - 1 holding a non-col pixel;
            // startCol is such a column, so it is always found.
            for (int row = 0; row < bmp.Height && minRow == -1; row++) {
                for (int col2 = startCol; col2 < endCol && minRow == -1; col2++) {
                    if (bmp.GetPixel(col2, row).ToArgb() != colVal) {
                        minRow = row;
                    }
                }
            }
            int maxRow = -1;
            for (int row = bmp.Height - 1; row >= 0 && maxRow == -1; row--) {
                for (int col2 = startCol; col2 < endCol && maxRow == -1; col2++) {
                    if (bmp.GetPixel(col2, row).ToArgb() != colVal) {
                        maxRow = row;
                    }
                }
            }

            int startCol2 = startCol;
            // Advances the caller's position past the block, so repeated calls walk blocks left to
            // right.
            startCol = endCol;

            // Height is maxRow - minRow + 1, e.g. rows 3 to 7 give 5.
            return bmp.Clone( new Rectangle(startCol2, minRow, endCol - startCol2, maxRow - minRow + 1), PixelFormat.Format32bppArgb ) as Bitmap;
        }

        /// <summary>
        /// Returns the colour palette based on the number of colours required
        /// </summary>
        public static ColorPalette GetColorPalette(uint nColors)
        {
            // Up to 2 colours gives 1bpp, up to 16 gives 4bpp, more gives 8bpp; counts above 256
            // still give an 8bpp palette.
            PixelFormat pf = PixelFormat.Format1bppIndexed;
            if(nColors > 2) pf = PixelFormat.Format4bppIndexed;
            if(nColors > 16) pf = PixelFormat.Format8bppIndexed;
            ColorPalette palette;

            // Create a bitmap in the right color depth to get a blank palette of that depth
            Bitmap bmp = new Bitmap(1, 1, pf);
            // Reading Palette returns a copy, so it remains usable after the bitmap is disposed.
            palette = bmp.Palette;
            bmp.Dispose();
            return palette;
        }

        /// <summary>
        /// Abstract Class used to extend and provide new methods for processing bitmaps' pixel data.
        /// </summary>
        /// <remarks>
        /// An ImageProcessor should be compatible with Pixels.Process.
        /// </remarks>
        public abstract class ImageProcessor {
            /// <summary>
            /// The process method should process the data array with the indicated width and height.
            /// </summary>
            public abstract void Process(int[] data, int width, int height);
        }
        /// <summary>
        /// ImageProcessor that efficiently reduces each channel's bits, reducing down to eight values.
        /// </summary>
        public class BitReducer : ImageProcessor {
            public BitReducer() {
            }

            /// <summary>
            /// Masks out the lower 5 bits of all channels.
            /// </summary>
            public override void Process(int[] data, int width, int height) {
                for (int i = 0; i < data.Length; i++ ) {
                    // Clears the low five bits of every channel, alpha included, leaving 8 levels
                    // per channel.
                    data[i] = data[i] & unchecked((int)0xE0E0E0E0);
                }
            }
        }
        /// <summary>
        /// ImageProcessor that efficiently acts like a mask to allow you to replace colours that don't match a particular set of colours.
        /// </summary>
        public class Masker : ImageProcessor {
            private Hashtable keepColours;
            private int replaceOthersWith;

            private int replaceKeepWith;
            /// <summary>
            /// Set only by the three-argument constructor; when false, kept colours pass through
            /// unchanged.
            /// </summary>
            private bool replaceKeep = false;

            public Masker(Hashtable keepColours, int replaceOthersWith) {
                this.replaceOthersWith = replaceOthersWith;
                this.keepColours = keepColours;
            }

            public Masker(Hashtable keepColours, int replaceOthersWith, int replaceKeepWith) {
                this.replaceOthersWith = replaceOthersWith;
                this.keepColours = keepColours;
                this.replaceKeepWith = replaceKeepWith;
                this.replaceKeep = true;
            }

            public override void Process(int[] data, int width, int height) {
                if (replaceKeep) {
                    for (int i = 0; i < data.Length; i++) {
                        // Keys must be boxed ints; Color keys, or longs, never match.
                        if (! keepColours.ContainsKey( data[i] ) ) {
                            data[i] = replaceOthersWith;
                        } else {
                            data[i] = replaceKeepWith;
                        }
                    }
                } else {
                    for (int i = 0; i < data.Length; i++) {
                        if (! keepColours.ContainsKey( data[i] ) ) {
                            data[i] = replaceOthersWith;
                        }
                    }
                }
            }
        }
	}
}
