using System;
using System.Drawing;
using DalvaLor.Drawing.PixelUtils;

namespace DalvaLor.Drawing.ImageUtils
{
	/// <summary>
	/// A height field: the height (0..255) at each point.
	/// </summary>
	public abstract class Function2D
	{
		public abstract float evaluate(float x, float y);
	}

	/// <summary>
	/// What an image height field gives outside the image: 0, or the nearest edge pixel.
	/// </summary>
	public enum EdgeAction
	{
		Zero,
		Truncate
	}

	/// <summary>
	/// Heights read from an image: its brightness (channel 0) or its alpha (any other channel),
	/// softened once by a box blur of the given radius, and averaged over AvgArea pixels each
	/// way at every evaluation.
	/// </summary>
	public class ImageFunction2D : Function2D
	{
		private float[] heights;
		private int width;
		private int height;
		private EdgeAction edgeAction;
		private int avgArea = 0;

		public ImageFunction2D(Bitmap image, EdgeAction edgeAction, int channel) : this(image, edgeAction, channel, 0)
		{
		}

		public ImageFunction2D(Bitmap image, EdgeAction edgeAction, int channel, int softness)
		{
			this.edgeAction = edgeAction;
			width = image.Width;
			height = image.Height;
			int[] pixels = Pixels.PixData(image);
			heights = new float[pixels.Length];
			for (int i = 0; i < pixels.Length; i++)
			{
				int p = pixels[i];
				heights[i] = (channel == 0) ? (((p >> 16) & 0xFF) + ((p >> 8) & 0xFF) + (p & 0xFF)) / 3f : (p >> 24) & 0xFF;
			}
			if (softness > 0)
			{
				float[] soft = new float[heights.Length];
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						soft[y * width + x] = Average(x, y, softness);
					}
				}
				heights = soft;
			}
		}

		/// <summary>
		/// The radius of the area averaged at each evaluation.
		/// </summary>
		public int AvgArea
		{
			get { return avgArea; }
			set { avgArea = value; }
		}

		private float At(int x, int y)
		{
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				if (edgeAction == EdgeAction.Zero)
				{
					return 0f;
				}
				x = Math.Max(0, Math.Min(width - 1, x));
				y = Math.Max(0, Math.Min(height - 1, y));
			}
			return heights[y * width + x];
		}

		private float Average(int x, int y, int radius)
		{
			float sum = 0f;
			for (int dy = -radius; dy <= radius; dy++)
			{
				for (int dx = -radius; dx <= radius; dx++)
				{
					sum += At(x + dx, y + dy);
				}
			}
			return sum / ((2 * radius + 1) * (2 * radius + 1));
		}

		public override float evaluate(float x, float y)
		{
			return Average((int) Math.Floor(x), (int) Math.Floor(y), avgArea);
		}
	}
}
