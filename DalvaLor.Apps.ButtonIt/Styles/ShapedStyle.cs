/*
 * Abstract base for styles whose background is an IButtonShape outline, which is a rounded
 * rectangle by default. MakeBasicShape asks the shape for its dimensions and path, based on the
 * content size and the border adjustments, then fills that path with a brush on a transparent
 * bitmap. RenderShape previews any shape by briefly swapping it in and running GenerateImage
 * without content, and the content is centred on the shape.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.RadControls;
using static DalvaLor.GUI.RadControls.PropertyLayout;
using DalvaLor.Misc.Utilities;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.Apps.ButtonIt.UITypeEditors;
using DalvaLor.Drawing.ImageUtils;

using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
	[Serializable]
	[Versionable]
	public abstract class ShapedStyle:IStyle, ShapeSelector.IShapeRenderer
	{
		IButtonShape shape;
	
		public ShapedStyle():base()
		{
			shape			= new RoundedRectangleButton();
		}
		
		[DiffRecursable]
		[Description("Button texture image")]
		[Editor(typeof(ShapeUITypeEditor), typeof(UITypeEditor))]
		[Priority(10)]
		public IButtonShape Shape
		{
			get
			{
				return this.shape;
			}
			set
			{
				this.shape = value;
			}
		}

		int addedBorderX = 0;
		[Category("Misc")]
		[DisplayName("Width Adjust")]
		[IntTrackBarUITypeEditor.IntTrackBar(-15, 20)]
		[Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
		[Priority(30)]
		public int AddedBorderX
		{
			get
			{
				return addedBorderX;
			}
			set
			{
				addedBorderX = value;
			}
		}

		int addedBorderY = 0;
		[Category("Misc")]
		[DisplayName("Height Adjust")]
		[IntTrackBarUITypeEditor.IntTrackBar(-15, 20)]
		[Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
		[Priority(31)]
		public int AddedBorderY
		{
			get
			{
				return addedBorderY;
			}
			set
			{
				addedBorderY = value;
			}
		}
		
		public Image RenderShape(IButtonShape shape)
		{
			// The style's own shape is put back once the image is made, so a preview leaves the
			// style's Shape as it was.
			IButtonShape oldShape = this.Shape;
			Shape = shape;
			
			Image img = GenerateImage(null, false, Color.Transparent);
			
			Shape = oldShape;
			return img;
		}
		
		public Bitmap MakeBasicShape(Bitmap content, int addedBorderX, int addedBorderY, BrushFactory fill)
		{
			// Without content, the shape is sized as if around 100×20 content. The border
			// adjustments and the fill come from the arguments, not from the fields with the same
			// names.
			ShapeParams sp = shape.GetParams(content == null ? 100 : content.Width,
															content == null ? 20 : content.Height,
															addedBorderX,
															addedBorderY);
			
			int totalWidth = sp.TotalWidth;
			int totalHeight = sp.TotalHeight;
			
			// The bitmap starts fully transparent, so only pixels inside the shape path get
			// filled, and HighQuality smoothing gives those pixels anti-aliased edges.
			Bitmap basicImage = ColourUtils.ColourBitmap(
											Color.FromArgb(0, 0, 0, 0),
											totalWidth,
											totalHeight);
			Graphics g = Graphics.FromImage(basicImage);
			
			Brush b = fill.GetBrush(new Size(totalWidth, totalHeight));
			
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.FillPath(b, sp.path);
			
			return basicImage;
		}
		
		public abstract Size GetAdditionalSize();

		/// <summary>
		/// The content sits in the middle of the shape.
		/// </summary>
		public override Point ContentPlacement(Bitmap basicImage, Bitmap content)
		{
			if (content == null)
				return new Point(0, 0);
			// Integer division rounds down: a 130-wide shape with 101-wide content places the
			// content at x = 14.
			return new Point((basicImage.Width - content.Width)/2, (basicImage.Height - content.Height)/2);
		}
	}
}
