using System;
using System.ComponentModel;
using System.Drawing;
using DalvaLor.Drawing.PixelUtils;

namespace DalvaLor.Drawing.ImageUtils
{
	/// <summary>
	/// What a lighting processor lights: the image (colour and alpha), its height field and,
	/// optionally, an environment image reflected in it.
	/// </summary>
	public class LitScene
	{
		private Bitmap image;
		private Function2D bump;
		private Bitmap environment;

		public LitScene(Bitmap image, Function2D bump, Bitmap environment)
		{
			this.image = image;
			this.bump = bump;
			this.environment = environment;
		}

		public Bitmap Image
		{
			get { return image; }
		}

		public Function2D Bump
		{
			get { return bump; }
		}

		public Bitmap Environment
		{
			get { return environment; }
		}
	}

	/// <summary>
	/// A distant light: its direction (radians; azimuth in screen coordinates, elevation above
	/// the image), colour and intensity.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class Light
	{
		private float intensity = 0.7f;
		private float azimuth = (float) (Math.PI * 1.25);
		private float elevation = (float) (Math.PI / 4);
		private Color colour = Color.White;

		public float Intensity
		{
			get { return intensity; }
			set { intensity = value; }
		}

		public float Azimuth
		{
			get { return azimuth; }
			set { azimuth = value; }
		}

		public float Elevation
		{
			get { return elevation; }
			set { elevation = value; }
		}

		public Color Colour
		{
			get { return colour; }
			set { colour = value; }
		}
	}

	/// <summary>
	/// The lights of a lit style: one light, from the top left, to begin with.
	/// </summary>
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class LightingSettings
	{
		private Light[] lights = new Light[] { new Light() };

		public Light[] Lights
		{
			get { return lights; }
			set { lights = value; }
		}

		public LightingProcessor MakeLightingProcessor()
		{
			return new LightingProcessor(lights);
		}
	}

	/// <summary>
	/// Bump-mapped Phong shading: normals from the height field's gradient, ambient light plus,
	/// for each light, diffuse and specular light, plus the environment reflected along the
	/// normal. The scene's colour and alpha are kept; transparent pixels stay transparent.
	/// </summary>
	public class LightingProcessor
	{
		private const float ambient = 0.5f;
		private const float diffuse = 1.0f;
		private const float specular = 0.6f;
		private const float highlight = 12f;
		private const float reflectivity = 0.3f;
		/// <summary>
		/// The height difference (0..255 scale) that makes a slope of 45 degrees between two pixels.
		/// </summary>
		private const float bumpScale = 32f;

		private Light[] lights;

		public LightingProcessor(Light[] lights)
		{
			this.lights = lights;
		}

		public Bitmap Process(LitScene scene)
		{
			Bitmap image = scene.Image;
			int w = image.Width, h = image.Height;
			int[] pixels = Pixels.PixData(image);
			int[] environment = (scene.Environment == null) ? null : Pixels.PixData(scene.Environment);
			Function2D bump = scene.Bump;
			// Each light's direction and colour, worked out once for the whole image.
			double[,] directions = new double[lights.Length, 3];
			double[,] lightColours = new double[lights.Length, 3];
			for (int l = 0; l < lights.Length; l++)
			{
				directions[l, 0] = Math.Cos(lights[l].Azimuth) * Math.Cos(lights[l].Elevation);
				directions[l, 1] = Math.Sin(lights[l].Azimuth) * Math.Cos(lights[l].Elevation);
				directions[l, 2] = Math.Sin(lights[l].Elevation);
				lightColours[l, 0] = lights[l].Colour.R / 255.0;
				lightColours[l, 1] = lights[l].Colour.G / 255.0;
				lightColours[l, 2] = lights[l].Colour.B / 255.0;
			}
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int i = y * w + x;
					int p = pixels[i];
					if (((p >> 24) & 0xFF) == 0)
					{
						continue;
					}
					// The normal of the surface z = height / bumpScale.
					double nx = -(bump.evaluate(x + 1, y) - bump.evaluate(x - 1, y)) / (2 * bumpScale);
					double ny = -(bump.evaluate(x, y + 1) - bump.evaluate(x, y - 1)) / (2 * bumpScale);
					double length = Math.Sqrt(nx * nx + ny * ny + 1);
					nx /= length;
					ny /= length;
					double nz = 1 / length;

					double[] colour = new double[] { ((p >> 16) & 0xFF) / 255.0, ((p >> 8) & 0xFF) / 255.0, (p & 0xFF) / 255.0 };
					double[] result = new double[] { ambient * colour[0], ambient * colour[1], ambient * colour[2] };
					for (int l = 0; l < lights.Length; l++)
					{
						double nDotL = nx * directions[l, 0] + ny * directions[l, 1] + nz * directions[l, 2];
						if (nDotL <= 0)
						{
							continue;
						}
						// The light reflected about the normal, against a viewer straight above.
						double rz = 2 * nDotL * nz - directions[l, 2];
						double spec = specular * Math.Pow(Math.Max(0, rz), highlight);
						for (int c = 0; c < 3; c++)
						{
							result[c] += lights[l].Intensity * lightColours[l, c] * (diffuse * nDotL * colour[c] + spec);
						}
					}
					if (environment != null)
					{
						// The view reflected about the normal, looked up in the environment image.
						int ex = (int) ((nx * 0.5 + 0.5) * (scene.Environment.Width - 1));
						int ey = (int) ((ny * 0.5 + 0.5) * (scene.Environment.Height - 1));
						int e = environment[ey * scene.Environment.Width + ex];
						result[0] += reflectivity * ((e >> 16) & 0xFF) / 255.0;
						result[1] += reflectivity * ((e >> 8) & 0xFF) / 255.0;
						result[2] += reflectivity * (e & 0xFF) / 255.0;
					}
					pixels[i] = (p & unchecked((int) 0xFF000000)) | (ToByte(result[0]) << 16) | (ToByte(result[1]) << 8) | ToByte(result[2]);
				}
			}
			return ImageProcess.FromPixels(w, h, pixels);
		}

		private static int ToByte(double v)
		{
			return (int) Math.Max(0, Math.Min(255, v * 255 + 0.5));
		}
	}
}
