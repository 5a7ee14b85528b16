/*
 * Button that draws a normal image, or a depressed image while it is pressed with the pointer over
 * it. Without a normal image it falls back to ordinary button painting. Images come from the
 * constructor or from a key, which defaults to the text. The lookup tries the key plus -Unselected
 * or -Selected as a resource or a file. With auto-size on, the default, the button fits itself to
 * its image or text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.Misc.Utilities;
using DalvaLor.GUI.ScreenCapture;
using DalvaLor.IO.IOUtils;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public class ImageButton : Button
	{
		private Image depressedImage;
		private Image normalImage;
		[Category("Appearance")]
		public Image DepressedImage { get { return depressedImage; } }
		[Category("Appearance")]
		public Image NormalImage { get { return normalImage; } }

		/// <summary>
		/// Turning this on resizes at once; while it stays on, OnSizeChanged undoes any other
		/// resize.
		/// </summary>
		public bool AutoSize { 
			get { return autoSize; }
			set { 
				autoSize = value;
				if (autoSize) {
					AutoSizeNow();
				}
			}
		}

		public override String Text {
			set {
				base.Text = value;
				// Without constructor images or an explicit key, the text acts as the key and is
				// looked up again on each change; the calling assembly is whichever set Text.
				if (!imagesSupplied && embeddedKey == null) {
					SetEmbeddedKey (value, System.Reflection.Assembly.GetCallingAssembly());
				}
				if (normalImage == null && autoSize) {
					AutoSizeNow();
				}
			}
			get {
				return base.Text;
			}
		}

		private String embeddedKey = null;
		public String EmbeddedKey {
			set {
				// An empty key counts as none, and a null key clears both images.
				if (value == "") {
					value = null;
				}
				embeddedKey = value;
				SetEmbeddedKey (value, System.Reflection.Assembly.GetCallingAssembly());
			}
			get {
				return embeddedKey;
			}
		}

		private void SetEmbeddedKey (String value, System.Reflection.Assembly callingAssembly) {
			if (value == null) {
				normalImage = null;
				depressedImage = null;
				return;
			}
			// Entry assembly first, then the calling assembly; an image found in neither keeps its
			// previous value.
			System.Reflection.Assembly entryAssembly = 
				System.Reflection.Assembly.GetEntryAssembly();
			Image normal = FindImage (value + "-Unselected", entryAssembly);
			if (normal == null) {
				normal = FindImage (value + "-Unselected", callingAssembly);
			}
			if (normal != null) {
				normalImage = normal;
			}
			Image depressed = FindImage (value + "-Selected", entryAssembly);
			if (depressed == null) {
				depressed = FindImage (value + "-Selected", callingAssembly);
			}
			if (depressed != null) {
				depressedImage = depressed;
			}
			if (normalImage != null && autoSize) {
				AutoSizeNow();
			}
			Invalidate();
		}

		/// <summary>
		/// Tries png, bmp, gif and jpg in that order and returns the first hit, or null.
		/// </summary>
		private Image FindImage (String basicName, System.Reflection.Assembly assem) {
			Image image = FindImageFullName (basicName + ".png", assem);
			if (image == null) {
				image = FindImageFullName (basicName + ".bmp", assem);
			}
			if (image == null) {
				image = FindImageFullName (basicName + ".gif", assem);
			}
			if (image == null) {
				image = FindImageFullName (basicName + ".jpg", assem);
			}
			return image;
		}

		/// <summary>
		/// Tries resources Images.name, then name, and only if both miss, the current directory and
		/// its Images folder. Because files are also checked on the entry-assembly pass, a file
		/// there beats the calling assembly's resources. A null assembly goes straight to files.
		/// </summary>
		private Image FindImageFullName (String fullName, System.Reflection.Assembly assem) {
			Image result = null;
			if (assem != null) {
				result = FileUtils.GetEmbeddedImageResource ("Images." + fullName, assem);
				if (result == null) {
					result = FileUtils.GetEmbeddedImageResource (fullName, assem);
				}
			}
			if (result == null && fullName.IndexOfAny (System.IO.Path.InvalidPathChars) == -1) {
				String directory = System.IO.Directory.GetCurrentDirectory();
				String filename = directory + @"\" + fullName;
				if (System.IO.File.Exists (filename)) {
					result = System.Drawing.Image.FromFile (filename);
				}
				if (result == null) {
					filename = directory + @"\Images\" + fullName;
					if (System.IO.File.Exists (filename)) {
						result = System.Drawing.Image.FromFile (filename);
					}
				}
			}
			return result;
		}

		private bool clickDone = false;
		/// <summary>
		/// Stops SizeChanged from re-running auto-size when AutoSizeNow itself sets Size.
		/// </summary>
		private bool meChangingSize = false;
		private bool autoSize = true;
		private bool imagesSupplied = false;

		public ImageButton()
		{
			this.ResizeRedraw = true;
			imagesSupplied = false;
			this.SizeChanged += new System.EventHandler(OnSizeChanged);
		}

		public ImageButton(Image normalImage, Image depressedImage)
		{
			this.ResizeRedraw = true;
			this.normalImage = normalImage;
			this.depressedImage = depressedImage;
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.FromArgb(0, Color.Transparent);
			imagesSupplied = true;

			this.SizeChanged += new System.EventHandler(OnSizeChanged);
		}

		protected void OnSizeChanged (Object obj, System.EventArgs e) {
			if (!meChangingSize) {
				meChangingSize = true;
				if (autoSize) {
					AutoSizeNow();
				}
				meChangingSize = false;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (imagesSupplied) {
				this.BackColor = Color.FromArgb(0, Color.Transparent);
			}
			this.OnPaintBackground(e);

			// Without a normal image, or with the Button Image property set, stock Button painting
			// is used.
			if (this.normalImage == null || this.Image != null) {
				base.OnPaint(e);
				return;
			}

			Graphics g = e.Graphics;
			g.FillRectangle (new SolidBrush (BackColor), 0, 0,  ClientSize.Width, ClientSize.Height);

			// Image is null past the early return; the depressed image shows only while the mouse
			// is captured, the pointer is inside and no mouse-up has followed the press.
			Image im = null;
			if (this.Image != null) {
				im = this.Image;
			} else if ((!clickDone && this.Capture && 
						this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
						&& this.depressedImage != null) {
				im = this.depressedImage;
			} else if (this.normalImage != null) {
				im = this.normalImage;
			}

			g.DrawImage (im, 0, 0, im.Width, im.Height);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			clickDone = false;
			base.OnMouseDown (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Marks the press finished and repaints at once, so the normal image replaces the
			// depressed one.
			clickDone = true;
			base.OnMouseUp (e);
			this.Invalidate();
			this.Update();
		}

		/// <summary>
		/// Sizes to Image, else the normal image, else the measured text plus 25 wide and 10 high;
		/// text measuring 40 by 13 gives 65 by 23.
		/// </summary>
		public void AutoSizeNow() {
			meChangingSize = true;
			if (this.Image != null) {
				this.Size = Image.Size;
			} else if (NormalImage != null) {
				this.Size = NormalImage.Size;
			} else {
				Size desired = this.CreateGraphics().MeasureString (this.Text, Font).ToSize();
				desired.Height += 10;
				desired.Width += 25;
				this.Size = desired;
			}
			
			meChangingSize = false;
		}
	}
}
