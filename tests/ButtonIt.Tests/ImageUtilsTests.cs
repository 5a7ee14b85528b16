/*
 * Checks the image utilities on small bitmaps built pixel by pixel, so every expected size,
 * rectangle and colour can be worked out by hand. Boxed gives a 20x10 transparent image with a 5x5
 * red box, and Striped gives a 30x30 image with a 10x10 block of alternating columns. Trims,
 * borders and overlays return new bitmaps, while the filters change the bitmap they are given.
 * Results are measured with OpaqueRectangle, sizes and single pixels. The last group lights a grey
 * image over a height function and compares the two slopes of a ridge.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DalvaLor.Drawing.ImageUtils;
using NUnit.Framework;

namespace ButtonIt.Tests {
	[TestFixture]
	public class ImageUtilsTests {
		/// <summary>
		/// 20x10, transparent, with an opaque red box from (5,2) to (9,6).
		/// </summary>
		private static Bitmap Boxed() {
			// The format carries alpha, so pixels outside the box stay transparent, as the saver
			// test reads back at (0,0).
			Bitmap b = new Bitmap(20, 10, PixelFormat.Format32bppArgb);
			for (int y = 2; y <= 6; y++)
				for (int x = 5; x <= 9; x++)
					b.SetPixel(x, y, Color.Red);
			return b;
		}

		[Test]
		public void OpaqueRectangleAndTrimsFindTheBox() {
			// The box spans x 5 to 9 and y 2 to 6 inclusive, which gives a width and height of 5.
			Assert.AreEqual(new Rectangle(5, 2, 5, 5), ImageProcess.OpaqueRectangle(Boxed()));
			Assert.AreEqual(new Size(5, 5), ImageProcess.TrimTransparent(Boxed()).Size);
			// An image with no opaque pixel gives Rectangle.Empty.
			Assert.AreEqual(Rectangle.Empty, ImageProcess.OpaqueRectangle(new Bitmap(4, 4, PixelFormat.Format32bppArgb)));

			Bitmap onWhite = new Bitmap(20, 10, PixelFormat.Format32bppArgb);
			Graphics.FromImage(onWhite).Clear(Color.White);
			// Drawing the box onto white leaves no transparency, so TrimBackground has to cut by
			// colour instead of by alpha.
			ImageProcess.OverlayOnto(onWhite, Boxed());
			Bitmap trimmed = ImageProcess.TrimBackground(onWhite, Color.White, 1);
			Assert.AreEqual(new Size(5, 5), trimmed.Size);
			Assert.AreEqual(Color.Red.ToArgb(), trimmed.GetPixel(0, 0).ToArgb());
		}

		[Test]
		public void AddTransparentBorderGrowsByTheGivenAmounts() {
			// The amounts are total growth shared between opposite sides: 20 + 5 = 25 and 10 + 4 =
			// 14. The box moves from (5,2) to (7,4), so the left side gets 5 / 2 = 2 and the top
			// gets 4 / 2 = 2.
			Bitmap centred = ImageProcess.AddTransparentBorder(Boxed(), 5, 4);
			Assert.AreEqual(new Size(25, 14), centred.Size);
			Assert.AreEqual(new Rectangle(7, 4, 5, 5), ImageProcess.OpaqueRectangle(centred));

			// Width 20 + 1 + 3 = 24 and height 10 + 2 + 4 = 16. The box moving to (6,4) shows that
			// 1 goes on the left and 2 on the top.
			Bitmap sides = ImageProcess.AddTransparentBorder(Boxed(), 1, 2, 3, 4);
			Assert.AreEqual(new Size(24, 16), sides.Size);
			Assert.AreEqual(new Rectangle(6, 4, 5, 5), ImageProcess.OpaqueRectangle(sides));
		}

		[Test]
		public void OverlayPlacesTheTopImageAtANegativeOffset() {
			Bitmap under = new Bitmap(10, 10, PixelFormat.Format32bppArgb);
			Graphics.FromImage(under).Clear(Color.Blue);
			Bitmap over = new Bitmap(4, 4, PixelFormat.Format32bppArgb);
			Graphics.FromImage(over).Clear(Color.Red);

			// At offset (-2,-1), the 4x4 red image covers x -2 to 1 and y -1 to 2 of the blue one.
			// The three probes check its last column, the pixel just right of it, and the pixel
			// just below it.
			Bitmap result = ImageProcess.Overlay(under, over, -2, -1);

			Assert.AreEqual(Color.Red.ToArgb(), result.GetPixel(1, 2).ToArgb());
			Assert.AreEqual(Color.Blue.ToArgb(), result.GetPixel(2, 2).ToArgb());
			Assert.AreEqual(Color.Blue.ToArgb(), result.GetPixel(1, 3).ToArgb());
			// The input keeps its colour, so Overlay draws into a new bitmap.
			Assert.AreEqual(Color.Blue.ToArgb(), under.GetPixel(0, 0).ToArgb());
		}

		[Test]
		public void SaversWriteFilesThatLoadBackWithTransparencyKept() {
			string dir = Path.Combine(Path.GetTempPath(), "buttonit-" + Guid.NewGuid());
			Directory.CreateDirectory(dir);
			ImageCodecInfo png = null;
			// The PNG encoder is found by format GUID. The variable stays null if no encoder
			// matches.
			foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
				if (codec.FormatID == ImageFormat.Png.Guid) png = codec;

			new SimpleImageSaver(png).Save(Boxed(), Path.Combine(dir, "simple.png"));
			// The quantising saver must produce 8-bit indexed files in both formats while keeping
			// a transparent palette entry for the background.
			new OctQuantImageSaver(ImageFormat.Png).Save(Boxed(), Path.Combine(dir, "eight.png"));
			new OctQuantImageSaver(ImageFormat.Gif).Save(Boxed(), Path.Combine(dir, "eight.gif"));

			using (Bitmap simple = new Bitmap(Path.Combine(dir, "simple.png"))) {
				Assert.AreEqual(PixelFormat.Format32bppArgb, simple.PixelFormat);
				Assert.AreEqual(0, simple.GetPixel(0, 0).A);
				Assert.AreEqual(Color.Red.ToArgb(), simple.GetPixel(6, 3).ToArgb());
			}
			foreach (string name in new string[] { "eight.png", "eight.gif" }) {
				using (Bitmap eight = new Bitmap(Path.Combine(dir, name))) {
					Assert.AreEqual(PixelFormat.Format8bppIndexed, eight.PixelFormat, name);
					Assert.AreEqual(0, eight.GetPixel(0, 0).A, name);
					Assert.AreEqual(255, eight.GetPixel(6, 3).A, name);
				}
			}
			Directory.Delete(dir, true);
		}

		/// <summary>
		/// A transparent 30x30 image with an opaque striped square in the middle.
		/// </summary>
		private static Bitmap Striped() {
			Bitmap b = new Bitmap(30, 30, PixelFormat.Format32bppArgb);
			for (int y = 10; y < 20; y++)
				for (int x = 10; x < 20; x++)
					b.SetPixel(x, y, x % 2 == 0 ? Color.White : Color.Black);
			return b;
		}

		[Test]
		public void ConvolutionChangesOpaquePixelsAndKeepsTransparentOnes() {
			Bitmap b = Striped();
			// Smoothing blends neighbouring columns, so a pixel inside the stripes must land
			// between black and white.
			BitmapFilter.Smooth(b, 1f);
			Color c = b.GetPixel(14, 14);
			Assert.AreEqual(255, c.A);
			Assert.Greater(c.R, 50);
			Assert.Less(c.R, 200);
			Assert.AreEqual(0, b.GetPixel(3, 3).A);
		}

		[Test]
		public void DisplacementMovesPixelsAndKeepsTransparentOnes() {
			Bitmap b = Striped();
			int[] before = new int[10];
			for (int x = 10; x < 20; x++) before[x - 10] = b.GetPixel(x, 12).ToArgb();
			BitmapFilter.Swirl(b, 0.05, false);
			int changed = 0;
			// Compares row 12 with its copy taken before the swirl. Any moved pixel counts.
			for (int x = 10; x < 20; x++) if (b.GetPixel(x, 12).ToArgb() != before[x - 10]) changed++;
			Assert.Greater(changed, 0);
			Assert.AreEqual(0, b.GetPixel(2, 2).A);
		}

		[Test]
		public void EmbossMakesAReliefTheSizeOfTheBumpMap() {
			Bitmap bump = Striped();
			Bitmap relief = BitmapFilter.Emboss(Math.PI / 4, Math.PI / 6, 3, bump, null, new BitmapFilter.BumpTransparencyOverlayEmbossType(128, 0xFFFFFF));
			Assert.AreEqual(bump.Size, relief.Size);
			Assert.AreEqual(0, relief.GetPixel(2, 2).A);
			Assert.AreEqual(255, relief.GetPixel(10, 15).A);
			// x 10 lies on a white column and x 15 on a black one, so the relief must differ
			// between them.
			Assert.AreNotEqual(relief.GetPixel(10, 15).ToArgb(), relief.GetPixel(15, 15).ToArgb());
		}

		/// <summary>
		/// A ridge down the middle (x = 20): heights fall away on both sides.
		/// </summary>
		private class Ridge : Function2D {
			public override float evaluate(float x, float y) {
				// Height is 255 at x 20 and drops by 20 per pixel. It reaches 0 at 255 / 20 =
				// 12.75 pixels from the centre, so the image is flat below x 7.25 and above x
				// 32.75.
				return Math.Max(0f, 255f - Math.Abs(x - 20f) * 20f);
			}
		}

		private static Bitmap Lit(float intensity) {
			Bitmap grey = new Bitmap(40, 10, PixelFormat.Format32bppArgb);
			Graphics.FromImage(grey).Clear(Color.FromArgb(255, 128, 128, 128));
			// A single transparent pixel lets the tests check that lighting keeps alpha.
			grey.SetPixel(0, 0, Color.Transparent);
			LightingSettings settings = new LightingSettings();
			settings.Lights[0].Azimuth = (float) Math.PI;        // from the left
			settings.Lights[0].Intensity = intensity;
			return settings.MakeLightingProcessor().Process(new LitScene(grey, new Ridge(), null));
		}

		[Test]
		public void RidgeLitFromOneSideIsLighterOnThatSide() {
			Bitmap lit = Lit(1f);
			// x 17 and x 23 are both 3 pixels from the ridge, at height 255 - 60 = 195. Light from
			// the left must make the left slope more than 30 brighter in red.
			Assert.Greater(lit.GetPixel(17, 5).R, lit.GetPixel(23, 5).R + 30);
			Assert.AreEqual(0, lit.GetPixel(0, 0).A);
			Assert.AreEqual(255, lit.GetPixel(17, 5).A);
		}

		[Test]
		public void LightIntensityChangesTheResult() {
			// The same pixel under weaker light must come out darker.
			Assert.Greater(Lit(1f).GetPixel(17, 5).R, Lit(0.3f).GetPixel(17, 5).R);
		}
	}
}
