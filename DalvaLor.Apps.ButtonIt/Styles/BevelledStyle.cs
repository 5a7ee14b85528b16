/*
 * A rectangular button style that fills a box sized around the content with the Fill brush
 * factory's image, then shades one-pixel rings inward to form a bevel. MeasureImage fixes the size
 * that GenerateBasicImage fills, and ContentPlacement centres the content on the result.
 * BrightnessDiff, Inverted, EdgeType and BevelWidth together decide how strongly each ring is
 * shaded and with which sign.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using DalvaLor.Apps.ButtonIt;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.Apps.ButtonIt.Dialogs;

using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.RadControls;
using static DalvaLor.GUI.RadControls.PropertyLayout;
using DalvaLor.Misc.Utilities;
using DalvaLor.Drawing.ImageUtils;

using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
	[Serializable]
	[Versionable]
	public class BevelledStyle:IStyle
	{
		public override Size MeasureImage(Bitmap content)
		{
			// Without content the button is 100×40. With content it adds the bevel on both sides
			// plus 6, so 80×20 content with bevel width 7 also yields 100×40.
			int width = 100, height = 40;
			if (content != null)
			{
				width = content.Width + bevelWidth * 2 + 6;
				height = content.Height + bevelWidth * 2 + 6;
			}
			return new Size(width, height);
		}

		#region Properties
		float brightnessDiff;
		[Category("Lighting")]
		[DisplayName("Bevel Brightness Change")]
		[FloatTrackBarUITypeEditor.FloatTrackBar(0f, 1f)]
		[Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
		public float BrightnessDiff
		{
			get
			{
				return brightnessDiff;
			}
			set
			{
				brightnessDiff = value;
			}
		}
		
		bool inverted;
		[Category("Misc")]
		[Priority(15)]
		public bool Inverted
		{
			get
			{
				return inverted;
			}
			set
			{
				inverted = value;
			}
		}

		EdgeType edgeType;
		[DisplayName("Edge Type")]
		public EdgeType EdgeType
		{
			get
			{
				return edgeType;
			}
			set
			{
				edgeType = value;
			}
		}

		BrushFactory fill = new BrushFactory();
		[Category("Fill")]
		[DisplayName("Fill")]
		[DiffRecursable]
		public BrushFactory Fill
		{
			get
			{
				return fill;
			}
			set
			{
				fill = value;
			}
		}

		// bevel
		int bevelWidth;
		[Category("Bevel")]
		[DisplayName("Bevel Width")]
		[IntTrackBarUITypeEditor.IntTrackBar(0, 20)]
		[Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
		public int BevelWidth
		{
			get
			{
				return bevelWidth;
			}
			set
			{
				bevelWidth = value;
			}
		}
		#endregion Properties

		/// <summary>
		/// The defaults are a 7-pixel inverted bevel with strength 0.4, while EdgeType keeps its
		/// enum default.
		/// </summary>
		public BevelledStyle():base()
		{
			bevelWidth		= 7;
			inverted		= true;
			brightnessDiff	= 0.4f;
		}

		#region Interface Implementation
		public override Bitmap GenerateBasicImage(Bitmap content)
		{
			Size s = MeasureImage(content);
			
			Bitmap tempBitmap = null;

			// Every ring below reads and writes this bitmap directly through GetPixel and
			// SetPixel, bounded by the bitmap's own width and height.
			tempBitmap = fill.GetImage(s);
			
			// Ring i lies i pixels in from each edge, so the rings shrink toward the centre and
			// BevelWidth rings are shaded.
			for (int i = 0; i < bevelWidth; i++)
			{
				// Inverted flips the sign of every adjustment, which swaps the signs used on
				// opposite edges.
				double s1 = inverted ? -1 : 1;
				double s3 = 1.0;
				// NormalCurve rises from 0 at the outer ring toward 1, e.g. with width 7 and 0.4, ring
				// 3 changes by about 0.171. ReverseCurve falls from 1 to 1/width, and other edge
				// types use full strength throughout.
				if (edgeType == EdgeType.NormalCurve)
					s3 = (double)i / (double)bevelWidth;
				else if (edgeType == EdgeType.ReverseCurve)
					s3 = (double)(this.bevelWidth - i) / (double)this.bevelWidth;
				
				// Top and bottom get opposite full-strength amounts, and left and right get
				// opposite half-strength ones. With 0.4, inverted and full strength, that is top
				// −0.4, bottom +0.4, left −0.2 and right +0.2.
				double colourDiff = brightnessDiff * s1 * s3;
				double colourDiff2 = -brightnessDiff * s1 * s3;
				
				double colourDiff3 = brightnessDiff * s1 / 2.0 * s3;
				double colourDiff4 = -brightnessDiff * s1 / 2.0 * s3;
				
				for (int j = i; j < tempBitmap.Width - i; j++)
				{
					tempBitmap.SetPixel(j, i, ColourUtils.Lighten(tempBitmap.GetPixel(j, i), colourDiff));
					tempBitmap.SetPixel(j, tempBitmap.Height - 1 - i, ColourUtils.Lighten(tempBitmap.GetPixel(j,tempBitmap.Height - 1 - i), colourDiff2));
				}
				// Corner pixels fall in both the horizontal and the vertical pass, so they receive
				// two adjustments in turn.
				for (int j = i; j < tempBitmap.Height - i; j++)
				{
					tempBitmap.SetPixel(i, j, ColourUtils.Lighten(tempBitmap.GetPixel(i, j), colourDiff3));
					tempBitmap.SetPixel(tempBitmap.Width - 1 - i, j, ColourUtils.Lighten(tempBitmap.GetPixel(tempBitmap.Width - 1 - i, j), colourDiff4));
				}
			}
			return tempBitmap;
		}
		
		/// <summary>
		/// Integer division centres the content and rounds down: a 100-wide image with 81-wide
		/// content gives x = 9.
		/// </summary>
		public override Point ContentPlacement(Bitmap basicImage, Bitmap content)
		{
			if (content == null)
				return new Point(0, 0);
			
			return new Point((basicImage.Width - content.Width)/2, (basicImage.Height - content.Height)/2);
		}
		
		public override string ToString()
		{
			return "Bevelled";
		}

		/// <summary>
		/// Returns null, so this style supplies no bump function.
		/// </summary>
		public override Function2D MakeBumpFunction(Bitmap content)
		{
			return null;
		}
		#endregion Interface Implementation
	}
}
