/*
 * Builds an 8x8 ARGB image, left half red and right half blue with one transparent pixel, runs
 * OctQuant on it and checks the 8-bit indexed output keeps transparency, each half's dominant
 * channel and a palette holding the colours used.
 */
using System.Drawing;
using System.Drawing.Imaging;
using DalvaLor.Drawing.ColourReduction;
using NUnit.Framework;

namespace ButtonIt.Tests {
	/// <summary>
	/// 8-bit GIF/PNG export goes through OctQuant.
	/// </summary>
	[TestFixture]
	public class ColourReductionTests {
		[Test]
		public void OctQuantKeepsTransparencyAndUsesItsPalette() {
			Bitmap input = new Bitmap(8, 8, PixelFormat.Format32bppArgb);
			for(int y = 0; y < 8; y++) {
				for(int x = 0; x < 8; x++) {
					input.SetPixel(x, y, x < 4 ? Color.FromArgb(255, 200, 30, 30) : Color.FromArgb(255, 30, 30, 200));
				}
			}
			// Overwrites the red corner pixel after the fill.
			input.SetPixel(0, 0, Color.Transparent);

			Bitmap output = new OctQuant(input).Output;

			Assert.AreEqual(PixelFormat.Format8bppIndexed, output.PixelFormat);
			Assert.AreEqual(0, output.GetPixel(0, 0).A);
			Color red = output.GetPixel(1, 0);
			Color blue = output.GetPixel(6, 5);
			Assert.AreEqual(255, red.A);
			Assert.Greater(red.R, red.B);
			Assert.Greater(blue.B, blue.R);
			Assert.Contains(red, output.Palette.Entries);
		}
	}
}
