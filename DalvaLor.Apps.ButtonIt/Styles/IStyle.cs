/*
 * Abstract base for button styles. Subclasses supply the background, its size, the content
 * position and a bump function, while this class holds the font, the content renderer and three
 * ordered post-processor lists. Text becomes a GraphicsPath in MakePath, is shifted and drawn by
 * the content renderer, and then passes through the content post-processors. GenerateImage builds
 * the background, runs the fill processors, overlays the content with the X/Y adjustments, runs
 * the all-image processors, and optionally trims and flattens the result onto a background colour.
 * NewProcessor creates new list entries for the editor, and PostDeserialise restores any null list
 * after loading.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using DalvaLor.Apps.ButtonIt;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.Apps.ButtonIt.ProjectClasses;

using DalvaLor.IO.SerializationUtils;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Dialogs;
using DalvaLor.GUI.RadControls;
using static DalvaLor.GUI.RadControls.PropertyLayout;
using DalvaLor.Misc.Utilities;
using DalvaLor.Drawing.ImageUtils;

using DalvaLor.GUI.GenericControls.Controls;

using DisplayNameAttribute = DalvaLor.GUI.GenericControls.DisplayNameAttribute;

namespace DalvaLor.Apps.ButtonIt.Styles
{
	[Serializable]
	[Versionable]
	[PostDeserialise("PostDeserialise")]
	public abstract class IStyle
	{
		/// <summary>
		/// The class's PostDeserialise attribute names this method. It replaces any null list with
		/// an empty one, so later loops over the lists find an empty list instead of null.
		/// </summary>
		public void PostDeserialise()
		{
			if (contentPostProcessors == null)
			{
				contentPostProcessors = new ArrayList();
			}
			
			if (fillPostProcessors == null)
			{
				fillPostProcessors = new ArrayList();
			}
				
			if (allPostProcessors == null)
			{
				allPostProcessors = new ArrayList();
			}
		}

		public abstract Bitmap GenerateBasicImage(Bitmap content);
		public abstract Size MeasureImage(Bitmap content);
		public abstract Function2D MakeBumpFunction(Bitmap content);
		public abstract Point ContentPlacement(Bitmap basicImage, Bitmap content);
		
		public Bitmap MakeSampleImage(bool trimTransparent, Color bg)
		{
			// After clearing the style cache, the preview writes ExampleText, this style and bg
			// into the shared transient spec and context, replacing whatever they held.
			AllSettings.Instance.InvalidateStyleCache();
			
			ButtonGroup.TransientSpec.Text = ExampleText;
			
			ButtonGroup.Transient.ResetContext(this);
			ButtonGroup.Transient.BackgroundColour = bg;
			
			Bitmap srcImage = AllSettings.Instance.GetContentBitmap(GuiState.Unselected, ButtonGroup.TransientSpec, this);
			
			Bitmap image = ButtonGroup.TransientSpec.GenerateImage(this, ButtonGroup.Transient.ButtonContext, srcImage);
			
			return image;
		}

		/// <summary>
		/// Two images count as equal when their FileName values are equal, whatever else differs.
		/// </summary>
		public static bool IsEqual(ImageFromDisk a, ImageFromDisk b)
		{
			return a.FileName == b.FileName;
		}

		protected IStyle()
		{}
		
		/// <summary>
		/// Defaults to 16-point bold Verdana.
		/// </summary>
		Font font = new Font("Verdana", 16f, FontStyle.Bold);
		[Category("Content")]
		[Description("Font for button text")]
		[Editor(typeof(BigFontUITypeEditor), typeof(UITypeEditor))]
		public Font Font
		{
			get
			{
				return font;
			}
			
			set
			{
				font = value;
			}
		}

		string exampleText = "Example";
		[DisplayName("Example Text")]
		public string ExampleText
		{
			get
			{
				return exampleText;
			}
			set
			{
				exampleText = value;
			}
		}
		
		[Category("Content")]
		[DisplayName("Font Size")]
		[Editor(typeof(FloatTrackBarUITypeEditor), typeof(UITypeEditor))]
		[FloatTrackBarUITypeEditor.FloatTrackBar(1, 64)]
		public float FontSize
		{
			get
			{
				return font.Size;
			}
			set
			{
				// Setting the size builds a new Font with the same family and style in place of
				// the current one.
				font = new Font(font.FontFamily, value, font.Style);
			}
		}

		IContentRenderer contentRenderer = new EtchedRenderer();
		[Category("Content")]
		[DisplayName("Content")]
		[DiffRecursable]
		public IContentRenderer ContentRenderer
		{
			get
			{
				return contentRenderer;
			}
			set
			{
				contentRenderer = value;
			}
		}

		/// <summary>
		/// Every element of the three lists must be an IPostProcessor, because the loops below cast
		/// each one. The list order is the order in which the processors run.
		/// </summary>
		ArrayList contentPostProcessors = new ArrayList();
		[Category("Content - Post Processing")]
		[DisplayName("Content Post Processors")]
		[AllowOrdering]
		[DiffRecursable]
		[ExpandInline]
		[ObjectFactory("NewProcessor")]
		public ArrayList ContentPostProcessors
		{
			get
			{
				return contentPostProcessors;
			}
			set
			{
				contentPostProcessors = value;
			}
		}

		/// <summary>
		/// GenerateImage adds this to the point from ContentPlacement, and the editor allows up to
		/// 40 pixels either way.
		/// </summary>
		int placementAdjustX = 0;
		[Category("Misc")]
		[DisplayName("X Adjust")]
		[IntTrackBarUITypeEditor.IntTrackBar(-40, 40)]
		[Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
		[Priority(32)]
		public int PlacementAdjustX
		{
			get
			{
				return placementAdjustX;
			}
			set
			{
				placementAdjustX = value;
			}
		}

		int placementAdjustY = 0;
		[Category("Misc")]
		[DisplayName("Y Adjust")]
		[IntTrackBarUITypeEditor.IntTrackBar(-40, 40)]
		[Editor(typeof(IntTrackBarUITypeEditor), typeof(UITypeEditor))]
		[Priority(33)]
		public int PlacementAdjustY
		{
			get
			{
				return placementAdjustY;
			}
			set
			{
				placementAdjustY = value;
			}
		}

		ArrayList fillPostProcessors = new ArrayList();
		[Category("Fill - Post Processing")]
		[DisplayName("Fill Post Processors")]
		[AllowOrdering]
		[DiffRecursable]
		[ExpandInline]
		[ObjectFactory("NewProcessor")]
		public ArrayList FillPostProcessors
		{
			get
			{
				return fillPostProcessors;
			}
			set
			{
				fillPostProcessors = value;
			}
		}


		ArrayList allPostProcessors = new ArrayList();
		[Category("All - Post Processing")]
		[DisplayName("All Post Processors")]
		[AllowOrdering]
		[DiffRecursable]
		[ExpandInline]
		[ObjectFactory("NewProcessor")]
		public ArrayList AllPostProcessors
		{
			get
			{
				return allPostProcessors;
			}
			set
			{
				allPostProcessors = value;
			}
		}

		/// <summary>
		/// Reflection callback for new post processor constructor.
		/// </summary>
		public object NewProcessor(CollectionMaintainer maintainer)
		{
			// Offers a drop-down of every concrete IPostProcessor type in that interface's
			// assembly that has a public parameterless constructor. It creates one fresh instance
			// of each and sorts them by their ToString names.
			ComboBox cb = new ComboBox();
			cb.DropDownStyle = ComboBoxStyle.DropDownList;

			cb.Name = "comboBox";
			cb.Size = new Size(200, 21);

			cb.Sorted = true;
			cb.MaxDropDownItems = 25;

			Type assemblyType = typeof(IPostProcessor);
			foreach (Type t in assemblyType.Assembly.GetTypes())
				if (assemblyType.IsAssignableFrom(t) && !t.IsAbstract)
				{
					ConstructorInfo ci = t.GetConstructor(new Type[]{});
					if (ci != null)
					{
						object o = ci.Invoke(new object[]{});
						cb.Items.Add(o);
					}
				}

			HorizontalLayout l = new HorizontalLayout();
			l.Add(ControlUtils.MeasuredLabel("Select a processor type:"));
			l.Add(cb);
				
			// On OK it returns the chosen instance, which is null if nothing was picked; otherwise
			// it returns null.
			if (ControlDisplayer.ShowDialog(l, "Choose a processor", true) == DialogResult.OK)
			{
				return cb.SelectedItem;
			}
			return null;
		}

		public GraphicsPath MakePath(string text, Font font)
		{
			GraphicsPath gp = new GraphicsPath();
			
			Font font2 = font;
			if (font2 == null)
				font2 = this.Font;
			
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			
			// The text is centred on x = 0, so it extends into negative x. The size is scaled by
			// about 4/3, so a 16-point font is added at about 21.3.
			gp.AddString(text, font2.FontFamily, (int)font2.Style, 1.3333334F * font2.Size, new Point(0, 0), sf);
			
			RectangleF bounding = gp.GetBounds();
			
			float bottomAdjust;
			// The left edge always moves to x = 0. The top moves to y = 0 only when a font was
			// passed, and the style's own font keeps its vertical offset. For example, bounds with
			// left −40 and top 5 give a shift of (40, −5).
			bottomAdjust = font == null ? 0f : -bounding.Top;
			
			gp.Transform(MatrixUtils.Translation(-bounding.Left, bottomAdjust));
			return gp;
		}
		
		public Bitmap MakeContentBitmap(string text, Font font)
		{
			return MakeContentBitmap(MakePath(text, font));
		}
		
		public Rectangle MeasureContentBitmap(string text, Font font)
		{
			GraphicsPath gp = MakePath(text, font);
			// Applies the same renderer offset as MakeContentBitmap before measuring.
			Point pOff = contentRenderer.PathOffset();
			
			contentRenderer.AdditionalSize();
			gp.Transform(MatrixUtils.Translation(pOff.X, pOff.Y));
			
			Rectangle rect = contentRenderer.Measure(gp);
			
			// Each post-processor adjusts the size left by the one before it, and the rectangle's
			// location is kept.
			foreach (IPostProcessor p in contentPostProcessors)
			{
				Size newRect = p.AdjustedSize(rect.Size);
				rect.Width = newRect.Width;
				rect.Height = newRect.Height;
			}
			return rect;
		}
		
		/// <summary>
		/// Creates the image of the content.
		/// </summary>
		/// <param name="path">Shape path of content.</param>
		/// <returns>CImage of the content.</returns>
		public Bitmap MakeContentBitmap(GraphicsPath path)
		{
			// offset path by any offset requested by the renderer
			Point pOff = contentRenderer.PathOffset();
			Size addSize = contentRenderer.AdditionalSize();
			
			// The path passed in is transformed in place, so the caller's path is shifted too.
			path.Transform(MatrixUtils.Translation(pOff.X, pOff.Y));
			
			// create new image, set up graphics object
			RectangleF fSize = path.GetBounds();
			// The size is the path's right and bottom edges, truncated, plus one, plus the
			// renderer's extra size. A right edge of 120.6 gives width 121 before addSize is
			// added.
			Size imageSize = new Size((int)fSize.Right + 1, (int)fSize.Bottom + 1);
			imageSize.Width += addSize.Width;
			imageSize.Height += addSize.Height;

			Bitmap img = new Bitmap(imageSize.Width, imageSize.Height);
			Graphics g = Graphics.FromImage(img);
			g.PageUnit = GraphicsUnit.Pixel;
			g.SmoothingMode = SmoothingMode.HighQuality;
					
			contentRenderer.RenderContent(g, path);
			
			foreach (IPostProcessor p in contentPostProcessors)
			{
				// A processor may return a different bitmap, and each one receives the previous
				// processor's result.
				img = p.Process(img);
			}
			
			return img;
		}
		
		/// <summary>
		/// Generates a button image from this style and a content image.
		/// </summary>
		public virtual Bitmap GenerateImage(Bitmap content, bool trimTransparent, Color bg)
		{
			Bitmap tempBitmap = GenerateBasicImage(content);
			
			// Fill processors run before the content is overlaid, so they change only the
			// background; the all-image processors that run after the overlay affect both.
			foreach (IPostProcessor p in fillPostProcessors)
			{
				tempBitmap = p.Process(tempBitmap);
			}
			
			if (content != null)
			{
				Point ptOverlay = ContentPlacement(tempBitmap, content);
				ptOverlay.X += placementAdjustX;
				ptOverlay.Y += placementAdjustY;
				ImageProcess.OverlayOnto(tempBitmap, content, ptOverlay.X, ptOverlay.Y);
			}
			
			foreach (IPostProcessor p in allPostProcessors)
			{
				tempBitmap = p.Process(tempBitmap);
			}
			
			if (trimTransparent)
				tempBitmap = ImageProcess.TrimBackground(tempBitmap, bg, 1);
			
			// A non-transparent bg becomes a solid bitmap of the same size with the image laid on
			// top, so transparent areas show that colour. The trim step above uses the same
			// colour.
			if (bg != Color.Transparent)
			{
				Bitmap bg2 = ColourUtils.ColourBitmap(bg, tempBitmap.Size);
				ImageProcess.OverlayOnto(bg2, tempBitmap);
				tempBitmap = bg2;
			}
				
			if (Form1.Instance.CrippleOn)
				Form1.Instance.Cripple(tempBitmap);
			
			return tempBitmap;
		}
	}
}
