using System;
using System.Drawing;
using System.Drawing.Imaging;
using DalvaLor.Drawing.PixelUtils;
using DalvaLor.Misc.Utilities;

namespace DalvaLor.Drawing.ImageUtils
{
	/// <summary>
	/// Filters on 32 bit ARGB bitmaps. All but Emboss change the bitmap in place. Colour and
	/// convolution filters keep each pixel's alpha; displacement filters move alpha with colour,
	/// and what comes from outside the image is transparent.
	/// </summary>
	public class BitmapFilter
	{
		private BitmapFilter()
		{
		}

		#region pixel helpers
		private delegate int PixelFunction(int argb);
		private delegate bool SourcePoint(int x, int y, out double sx, out double sy);

		private static int Pack(double a, double r, double g, double b)
		{
			return (Clamp(a) << 24) | (Clamp(r) << 16) | (Clamp(g) << 8) | Clamp(b);
		}

		private static int Clamp(double v)
		{
			return v < 0 ? 0 : (v > 255 ? 255 : (int) v);
		}

		private static int Channel(int argb, int shift)
		{
			return (argb >> shift) & 0xFF;
		}

		private static void Apply(Bitmap b, PixelFunction function)
		{
			BitmapData data;
			int[] pixels = Pixels.LockPixData(b, ImageLockMode.ReadWrite, out data);
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = function(pixels[i]);
			}
			Pixels.UnlockPixData(b, pixels, data);
		}

		private static int Hsl(int argb, float h, float s, float l)
		{
			int r, g, bl;
			ColourUtils.HSLToRGB(h, Math.Max(0f, Math.Min(1f, s)), Math.Max(0f, Math.Min(1f, l)), out r, out g, out bl);
			return Pack(Channel(argb, 24), r, g, bl);
		}
		#endregion

		#region colour filters
		/// <summary>
		/// Shifts hue (in ColourUtils' -1..5 units, wrapping), saturation and lightness.
		/// </summary>
		public static void ColorAdjust(Bitmap b, float hue, float sat, float light)
		{
			Apply(b, delegate(int p)
			{
				float h, s, l;
				ColourUtils.RGBToHSL(Channel(p, 16), Channel(p, 8), Channel(p, 0), out h, out s, out l);
				h += hue;
				while (h >= 5f) h -= 6f;
				while (h < -1f) h += 6f;
				return Hsl(p, h, s + sat, l + light);
			});
		}

		/// <summary>
		/// Gives every pixel the chosen HSL components of the colour.
		/// </summary>
		public static void ColorCompletely(Bitmap b, Color c, bool hue, bool sat, bool light)
		{
			float ch, cs, cl;
			ColourUtils.ColourToHSL(c, out ch, out cs, out cl);
			Apply(b, delegate(int p)
			{
				float h, s, l;
				ColourUtils.RGBToHSL(Channel(p, 16), Channel(p, 8), Channel(p, 0), out h, out s, out l);
				return Hsl(p, hue ? ch : h, sat ? cs : s, light ? cl : l);
			});
		}

		/// <summary>
		/// Gives every pixel the chosen HSL components of the pixel at the same place in colours.
		/// </summary>
		public static void ColorCompletely(Bitmap b, Bitmap colours, bool hue, bool sat, bool light)
		{
			int[] source = Pixels.PixData(colours);
			BitmapData data;
			int[] pixels = Pixels.LockPixData(b, ImageLockMode.ReadWrite, out data);
			for (int y = 0; y < b.Height; y++)
			{
				for (int x = 0; x < b.Width; x++)
				{
					int i = y * b.Width + x;
					int c = source[Math.Min(y, colours.Height - 1) * colours.Width + Math.Min(x, colours.Width - 1)];
					float ch, cs, cl, h, s, l;
					ColourUtils.RGBToHSL(Channel(c, 16), Channel(c, 8), Channel(c, 0), out ch, out cs, out cl);
					ColourUtils.RGBToHSL(Channel(pixels[i], 16), Channel(pixels[i], 8), Channel(pixels[i], 0), out h, out s, out l);
					pixels[i] = Hsl(pixels[i], hue ? ch : h, sat ? cs : s, light ? cl : l);
				}
			}
			Pixels.UnlockPixData(b, pixels, data);
		}

		/// <summary>
		/// Adds an offset to each colour channel.
		/// </summary>
		public static void Colorise(Bitmap b, int red, int green, int blue)
		{
			Apply(b, delegate(int p)
			{
				return Pack(Channel(p, 24), Channel(p, 16) + red, Channel(p, 8) + green, Channel(p, 0) + blue);
			});
		}

		/// <summary>
		/// Stretches (n &gt; 0) or flattens (n &lt; 0) the channels about the middle; n is -100..100.
		/// </summary>
		public static void Contrast(Bitmap b, sbyte n)
		{
			double k = (100.0 + n) / 100.0;
			k *= k;
			Apply(b, delegate(int p)
			{
				return Pack(Channel(p, 24), ((Channel(p, 16) / 255.0 - 0.5) * k + 0.5) * 255, ((Channel(p, 8) / 255.0 - 0.5) * k + 0.5) * 255, ((Channel(p, 0) / 255.0 - 0.5) * k + 0.5) * 255);
			});
		}

		private static int[] GammaTable(double gamma)
		{
			int[] table = new int[256];
			for (int i = 0; i < 256; i++)
			{
				table[i] = Math.Min(255, (int) (255.0 * Math.Pow(i / 255.0, 1.0 / gamma) + 0.5));
			}
			return table;
		}

		/// <summary>
		/// Gamma correction per channel.
		/// </summary>
		public static void Gamma(Bitmap b, double red, double green, double blue)
		{
			int[] r = GammaTable(red), g = GammaTable(green), bl = GammaTable(blue);
			Apply(b, delegate(int p)
			{
				return Pack(Channel(p, 24), r[Channel(p, 16)], g[Channel(p, 8)], bl[Channel(p, 0)]);
			});
		}

		/// <summary>
		/// Scales every pixel's alpha by a/255, so what was transparent stays transparent.
		/// </summary>
		public static void SetTransparency(Bitmap b, int a)
		{
			Apply(b, delegate(int p)
			{
				return (p & 0xFFFFFF) | (Clamp(Channel(p, 24) * a / 255) << 24);
			});
		}
		#endregion

		#region convolution filters
		/// <summary>
		/// A 3x3 convolution of the colour channels; alpha and the one pixel border are kept. A
		/// zero divisor leaves the image as it is.
		/// </summary>
		private static void Convolve(Bitmap b, double[] kernel, double divisor, double offset)
		{
			if (divisor == 0)
			{
				return;
			}
			int w = b.Width;
			BitmapData data;
			int[] pixels = Pixels.LockPixData(b, ImageLockMode.ReadWrite, out data);
			int[] source = (int[]) pixels.Clone();
			for (int y = 1; y < b.Height - 1; y++)
			{
				for (int x = 1; x < w - 1; x++)
				{
					double r = 0, g = 0, bl = 0;
					for (int k = 0; k < 9; k++)
					{
						int p = source[(y + k / 3 - 1) * w + x + k % 3 - 1];
						r += kernel[k] * Channel(p, 16);
						g += kernel[k] * Channel(p, 8);
						bl += kernel[k] * Channel(p, 0);
					}
					int i = y * w + x;
					pixels[i] = Pack(Channel(source[i], 24), r / divisor + offset, g / divisor + offset, bl / divisor + offset);
				}
			}
			Pixels.UnlockPixData(b, pixels, data);
		}

		public static void Smooth(Bitmap b, float weight)
		{
			Convolve(b, new double[] { 1, 1, 1, 1, weight, 1, 1, 1, 1 }, weight + 8, 0);
		}

		public static void GaussianBlur(Bitmap b, float weight)
		{
			Convolve(b, new double[] { 1, 2, 1, 2, weight, 2, 1, 2, 1 }, weight + 12, 0);
		}

		public static void MeanRemoval(Bitmap b, int weight)
		{
			Convolve(b, new double[] { -1, -1, -1, -1, weight, -1, -1, -1, -1 }, weight - 8, 0);
		}

		public static void Sharpen(Bitmap b, int weight)
		{
			Convolve(b, new double[] { 0, -2, 0, -2, weight, -2, 0, -2, 0 }, weight - 8, 0);
		}

		public static void EmbossLaplacian(Bitmap b)
		{
			Convolve(b, new double[] { -1, 0, -1, 0, 4, 0, -1, 0, -1 }, 1, 127);
		}

		public static void EdgeDetectQuick(Bitmap b)
		{
			Convolve(b, new double[] { -1, -1, -1, 0, 0, 0, 1, 1, 1 }, 1, 127);
		}

		/// <summary>
		/// Per channel: the seven pixels of the row below minus the seven of the row above.
		/// </summary>
		public static void EdgeDetectHorizontal(Bitmap b)
		{
			EdgeDetect(b, true);
		}

		/// <summary>
		/// Per channel: the seven pixels of the column to the right minus the seven to the left.
		/// </summary>
		public static void EdgeDetectVertical(Bitmap b)
		{
			EdgeDetect(b, false);
		}

		private static void EdgeDetect(Bitmap b, bool horizontal)
		{
			int w = b.Width, h = b.Height;
			BitmapData data;
			int[] pixels = Pixels.LockPixData(b, ImageLockMode.ReadWrite, out data);
			int[] source = (int[]) pixels.Clone();
			for (int y = 3; y < h - 3; y++)
			{
				for (int x = 3; x < w - 3; x++)
				{
					int[] sum = new int[3];
					for (int k = -3; k <= 3; k++)
					{
						int after = horizontal ? source[(y + 1) * w + x + k] : source[(y + k) * w + x + 1];
						int before = horizontal ? source[(y - 1) * w + x + k] : source[(y + k) * w + x - 1];
						for (int c = 0; c < 3; c++)
						{
							sum[c] += Channel(after, 16 - 8 * c) - Channel(before, 16 - 8 * c);
						}
					}
					int i = y * w + x;
					pixels[i] = Pack(Channel(source[i], 24), sum[0], sum[1], sum[2]);
				}
			}
			Pixels.UnlockPixData(b, pixels, data);
		}
		#endregion

		#region displacement filters
		private static int Sample(int[] source, int w, int h, double sx, double sy, bool smooth)
		{
			if (!smooth)
			{
				int ix = (int) Math.Round(sx), iy = (int) Math.Round(sy);
				return (ix < 0 || iy < 0 || ix >= w || iy >= h) ? 0 : source[iy * w + ix];
			}
			int x0 = (int) Math.Floor(sx), y0 = (int) Math.Floor(sy);
			double fx = sx - x0, fy = sy - y0;
			double[] result = new double[4];
			for (int k = 0; k < 4; k++)
			{
				int x = x0 + k % 2, y = y0 + k / 2;
				double weight = (k % 2 == 0 ? 1 - fx : fx) * (k / 2 == 0 ? 1 - fy : fy);
				int p = (x < 0 || y < 0 || x >= w || y >= h) ? 0 : source[y * w + x];
				for (int c = 0; c < 4; c++)
				{
					result[c] += weight * Channel(p, 24 - 8 * c);
				}
			}
			return Pack((int) (result[0] + 0.5), (int) (result[1] + 0.5), (int) (result[2] + 0.5), (int) (result[3] + 0.5));
		}

		private static void Displace(Bitmap b, SourcePoint map, bool smooth)
		{
			int w = b.Width, h = b.Height;
			BitmapData data;
			int[] pixels = Pixels.LockPixData(b, ImageLockMode.ReadWrite, out data);
			int[] source = (int[]) pixels.Clone();
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					double sx, sy;
					pixels[y * w + x] = map(x, y, out sx, out sy) ? Sample(source, w, h, sx, sy, smooth) : source[y * w + x];
				}
			}
			Pixels.UnlockPixData(b, pixels, data);
		}

		/// <summary>
		/// Displacement in polar coordinates about the centre: the source of each pixel is at the
		/// angle and radius that the function gives for its own.
		/// </summary>
		private delegate void PolarFunction(ref double theta, ref double radius);

		private static void Polar(Bitmap b, PolarFunction function, bool smooth)
		{
			double midX = b.Width / 2.0, midY = b.Height / 2.0;
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				double dx = x - midX, dy = y - midY;
				double theta = Math.Atan2(dy, dx), radius = Math.Sqrt(dx * dx + dy * dy);
				function(ref theta, ref radius);
				sx = midX + radius * Math.Cos(theta);
				sy = midY + radius * Math.Sin(theta);
				return true;
			}, smooth);
		}

		public static void Swirl(Bitmap b, double degree, bool smooth)
		{
			Polar(b, delegate(ref double theta, ref double radius) { theta += degree * radius; }, smooth);
		}

		public static void Sphere(Bitmap b, bool smooth)
		{
			double max = Math.Max(b.Width / 2.0, b.Height / 2.0);
			Polar(b, delegate(ref double theta, ref double radius) { radius = radius * radius / max; }, smooth);
		}

		public static void TimeWarp(Bitmap b, byte factor, bool smooth)
		{
			Polar(b, delegate(ref double theta, ref double radius) { radius = Math.Sqrt(radius) * factor; }, smooth);
		}

		public static void Water(Bitmap b, short wave, bool smooth)
		{
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				sx = x + wave * Math.Sin(2.0 * Math.PI * y / 128.0);
				sy = y + wave * Math.Cos(2.0 * Math.PI * x / 128.0);
				return true;
			}, smooth);
		}

		/// <summary>
		/// Like Swirl, but with the angle measured from the other axis and the centre not added
		/// back, so the rings interfere; a coordinate outside the image becomes 0.
		/// </summary>
		public static void Moire(Bitmap b, double degree)
		{
			int w = b.Width, h = b.Height;
			double midX = w / 2.0, midY = h / 2.0;
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				double dx = x - midX, dy = y - midY;
				double theta = Math.Atan2(dx, dy), radius = Math.Sqrt(dx * dx + dy * dy);
				sx = radius * Math.Cos(theta + degree * radius);
				sy = radius * Math.Sin(theta + degree * radius);
				if (sx < 0 || sx >= w) sx = 0;
				if (sy < 0 || sy >= h) sy = 0;
				return true;
			}, false);
		}

		/// <summary>
		/// Shifts each row sideways along a sine wave of the given wavelength in pixels.
		/// </summary>
		public static void HorizontalWave(Bitmap b, float amplitude, float frequency, bool smooth)
		{
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				sx = x + amplitude / 2.0 * Math.Sin(2.0 * Math.PI * y / frequency);
				sy = y;
				return true;
			}, smooth);
		}

		/// <summary>
		/// Shifts each column up and down along a sine wave of the given wavelength in pixels.
		/// </summary>
		public static void VerticalWave(Bitmap b, float amplitude, float frequency, bool smooth)
		{
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				sx = x;
				sy = y + amplitude / 2.0 * Math.Sin(2.0 * Math.PI * x / frequency);
				return true;
			}, smooth);
		}

		/// <summary>
		/// Each pixel takes the pixel at a random offset of up to degree/2 each way, when that is
		/// inside the image.
		/// </summary>
		public static void RandomJitter(Bitmap b, short degree)
		{
			Random random = new Random();
			int half = degree / 2;
			Displace(b, delegate(int x, int y, out double sx, out double sy)
			{
				sx = x + random.Next(-half, half + 1);
				sy = y + random.Next(-half, half + 1);
				return sx >= 0 && sy >= 0 && sx < b.Width && sy < b.Height;
			}, false);
		}
		#endregion

		#region emboss
		/// <summary>
		/// How an emboss reads heights from the bump map and turns a shade (0..255) into a pixel.
		/// </summary>
		public interface IEmbossType
		{
			int Height(int argb);
			int Pixel(int shade, int flatShade, int source);
		}

		/// <summary>
		/// Heights from the alpha channel; the relief is the colour, lightened or darkened by the
		/// shade.
		/// </summary>
		public class BumpTransparencyEmbossType : IEmbossType
		{
			private Color colour;

			public BumpTransparencyEmbossType(Color colour)
			{
				this.colour = colour;
			}

			public int Height(int argb)
			{
				return Channel(argb, 24);
			}

			public int Pixel(int shade, int flatShade, int source)
			{
				double k = shade / (double) Math.Max(flatShade, 1);
				return Pack(Channel(source, 24), colour.R * k, colour.G * k, colour.B * k);
			}
		}

		/// <summary>
		/// Heights from the alpha channel; the relief is the colour rgb at the shade, where a shade
		/// equal to flat gives half of it.
		/// </summary>
		public class BumpTransparencyOverlayEmbossType : IEmbossType
		{
			private int flat;
			private int rgb;

			public BumpTransparencyOverlayEmbossType(int flat, int rgb)
			{
				this.flat = flat;
				this.rgb = rgb;
			}

			public int Height(int argb)
			{
				return Channel(argb, 24);
			}

			public int Pixel(int shade, int flatShade, int source)
			{
				double k = shade / (2.0 * Math.Max(flat, 1));
				return Pack(Channel(source, 24), Channel(rgb, 16) * k, Channel(rgb, 8) * k, Channel(rgb, 0) * k);
			}
		}

		/// <summary>
		/// Heights from the brightness; a layer to lay over the image: white where the relief faces
		/// the light, the colour rgb where it faces away, transparent where it is flat, at most
		/// maxOpacity opaque.
		/// </summary>
		public class BumpBrightnessOverlayEmbossType : IEmbossType
		{
			private int maxOpacity;
			private int rgb;

			public BumpBrightnessOverlayEmbossType(int maxOpacity, int rgb)
			{
				this.maxOpacity = maxOpacity;
				this.rgb = rgb;
			}

			public int Height(int argb)
			{
				return (Channel(argb, 16) + Channel(argb, 8) + Channel(argb, 0)) / 3;
			}

			public int Pixel(int shade, int flatShade, int source)
			{
				int difference = shade - flatShade;
				int alpha = Math.Min(maxOpacity, Math.Abs(difference) * 2) * Channel(source, 24) / 255;
				int colour = difference > 0 ? 0xFFFFFF : rgb & 0xFFFFFF;
				return (alpha << 24) | colour;
			}
		}

		/// <summary>
		/// Lights the bump map's heights from the given direction (radians) and makes the relief
		/// with the emboss type; a smaller width45 makes the slopes steeper. The result is new, the
		/// size of the bump map, and transparent where the bump map is. colours, when given,
		/// supplies the pixels instead of the bump map.
		/// </summary>
		public static Bitmap Emboss(double azimuth, double elevation, ushort width45, Bitmap bumpMap, Bitmap colours, IEmbossType type)
		{
			int w = bumpMap.Width, h = bumpMap.Height;
			int[] bump = Pixels.PixData(bumpMap);
			int[] source = (colours == null) ? bump : Pixels.PixData(colours);
			int[] heights = new int[bump.Length];
			for (int i = 0; i < bump.Length; i++)
			{
				heights[i] = type.Height(bump[i]);
			}
			double lx = Math.Cos(azimuth) * Math.Cos(elevation) * 255.9;
			double ly = Math.Sin(azimuth) * Math.Cos(elevation) * 255.9;
			double lz = Math.Sin(elevation) * 255.9;
			double nz = 6.0 * 255.0 / Math.Max((int) width45, 1);
			int flatShade = (int) lz;
			int[] pixels = new int[bump.Length];
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int i = y * w + x;
					if (Channel(bump[i], 24) == 0)
					{
						continue;
					}
					int shade = flatShade;
					if (x > 0 && y > 0 && x < w - 1 && y < h - 1)
					{
						double nx = heights[i - w - 1] + heights[i - 1] + heights[i + w - 1] - heights[i - w + 1] - heights[i + 1] - heights[i + w + 1];
						double ny = heights[i + w - 1] + heights[i + w] + heights[i + w + 1] - heights[i - w - 1] - heights[i - w] - heights[i - w + 1];
						if (nx != 0 || ny != 0)
						{
							double dot = nx * lx + ny * ly + nz * lz;
							shade = dot < 0 ? 0 : (int) (dot / Math.Sqrt(nx * nx + ny * ny + nz * nz));
						}
					}
					pixels[i] = type.Pixel(shade, flatShade, source[i]);
				}
			}
			return ImageProcess.FromPixels(w, h, pixels);
		}
		#endregion
	}
}
