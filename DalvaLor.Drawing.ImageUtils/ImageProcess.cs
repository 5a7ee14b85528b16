using System;
using System.Drawing;
using System.Drawing.Imaging;
using DalvaLor.Drawing.PixelUtils;

namespace DalvaLor.Drawing.ImageUtils
{
	/// <summary>
	/// Whole-image operations on 32 bit ARGB bitmaps. All but OverlayOnto return a new bitmap.
	/// </summary>
	public class ImageProcess
	{
		private ImageProcess()
		{
		}

		/// <summary>
		/// A new 32 bit ARGB bitmap of the given size holding the given pixels.
		/// </summary>
		internal static Bitmap FromPixels(int width, int height, int[] pixels)
		{
			Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			BitmapData data;
			Pixels.LockPixData(result, ImageLockMode.WriteOnly, out data);
			Pixels.UnlockPixData(result, pixels, data);
			return result;
		}

		/// <summary>
		/// The bounding box of the pixels whose alpha is not 0; Rectangle.Empty when there are none.
		/// </summary>
		public static Rectangle OpaqueRectangle(Bitmap bmp)
		{
			return KeptRectangle(bmp, Color.Transparent, 1);
		}

		/// <summary>
		/// The bounding box of the pixels that are not background: alpha at least n and not the
		/// background colour.
		/// </summary>
		private static Rectangle KeptRectangle(Bitmap bmp, Color background, int n)
		{
			int[] pixels = Pixels.PixData(bmp);
			int bg = background.ToArgb();
			int left = bmp.Width, top = bmp.Height, right = -1, bottom = -1;
			for (int y = 0; y < bmp.Height; y++)
			{
				for (int x = 0; x < bmp.Width; x++)
				{
					int p = pixels[y * bmp.Width + x];
					if (((p >> 24) & 0xFF) >= n && p != bg)
					{
						left = Math.Min(left, x);
						right = Math.Max(right, x);
						top = Math.Min(top, y);
						bottom = Math.Max(bottom, y);
					}
				}
			}
			if (right < 0)
			{
				return Rectangle.Empty;
			}
			return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		private static Bitmap Crop(Bitmap bmp, Rectangle rect)
		{
			if (rect.IsEmpty)
			{
				return bmp;
			}
			return bmp.Clone(rect, PixelFormat.Format32bppArgb);
		}

		/// <summary>
		/// Crops to the pixels that are not fully transparent.
		/// </summary>
		public static Bitmap TrimTransparent(Bitmap bmp)
		{
			return Crop(bmp, OpaqueRectangle(bmp));
		}

		/// <summary>
		/// Crops away the border rows and columns made only of background: pixels whose alpha is
		/// below n, or that are the background colour.
		/// </summary>
		public static Bitmap TrimBackground(Bitmap bmp, Color background, int n)
		{
			return Crop(bmp, KeptRectangle(bmp, background, n));
		}

		/// <summary>
		/// Grows the bitmap by the given width and height of transparent border, the original
		/// centred in it.
		/// </summary>
		public static Bitmap AddTransparentBorder(Bitmap bmp, int x, int y)
		{
			x = Math.Max(x, 0);
			y = Math.Max(y, 0);
			return AddTransparentBorder(bmp, x / 2, y / 2, x - x / 2, y - y / 2);
		}

		/// <summary>
		/// Grows the bitmap by a transparent border of the given width on each side.
		/// </summary>
		public static Bitmap AddTransparentBorder(Bitmap bmp, int left, int top, int right, int bottom)
		{
			left = Math.Max(left, 0);
			top = Math.Max(top, 0);
			int width = bmp.Width + left + Math.Max(right, 0);
			int height = bmp.Height + top + Math.Max(bottom, 0);
			int[] source = Pixels.PixData(bmp);
			int[] pixels = new int[width * height];
			for (int y = 0; y < bmp.Height; y++)
			{
				Array.Copy(source, y * bmp.Width, pixels, (y + top) * width + left, bmp.Width);
			}
			return FromPixels(width, height, pixels);
		}

		/// <summary>
		/// A copy of under with over laid on it at (x, y).
		/// </summary>
		public static Bitmap Overlay(Bitmap under, Bitmap over, int x, int y)
		{
			Bitmap result = FromPixels(under.Width, under.Height, Pixels.PixData(under));
			OverlayOnto(result, over, x, y);
			return result;
		}

		public static void OverlayOnto(Bitmap dest, Bitmap overlay)
		{
			OverlayOnto(dest, overlay, 0, 0);
		}

		/// <summary>
		/// Lays overlay onto dest at (x, y), source over, clipped to dest; the offsets may be
		/// negative.
		/// </summary>
		public static void OverlayOnto(Bitmap dest, Bitmap overlay, int x, int y)
		{
			int[] top = Pixels.PixData(overlay);
			BitmapData data;
			int[] pixels = Pixels.LockPixData(dest, ImageLockMode.ReadWrite, out data);
			for (int oy = Math.Max(0, -y); oy < overlay.Height && oy + y < dest.Height; oy++)
			{
				for (int ox = Math.Max(0, -x); ox < overlay.Width && ox + x < dest.Width; ox++)
				{
					int i = (oy + y) * dest.Width + ox + x;
					pixels[i] = SourceOver(top[oy * overlay.Width + ox], pixels[i]);
				}
			}
			Pixels.UnlockPixData(dest, pixels, data);
		}

		/// <summary>
		/// The pixel src composited over dst (straight alpha).
		/// </summary>
		internal static int SourceOver(int src, int dst)
		{
			int sa = (src >> 24) & 0xFF;
			if (sa == 255)
			{
				return src;
			}
			if (sa == 0)
			{
				return dst;
			}
			int da = (dst >> 24) & 0xFF;
			int outA = sa * 255 + da * (255 - sa);
			int result = (outA / 255) << 24;
			for (int shift = 0; shift <= 16; shift += 8)
			{
				int sc = (src >> shift) & 0xFF;
				int dc = (dst >> shift) & 0xFF;
				result |= ((sc * sa * 255 + dc * da * (255 - sa)) / outA) << shift;
			}
			return result;
		}
	}
}
