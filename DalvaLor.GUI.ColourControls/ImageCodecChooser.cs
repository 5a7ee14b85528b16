/*
 * A user control that lists every GDI+ image encoder by its filename pattern in a drop-down list,
 * with radio buttons for 8 or 24 bits per pixel. Choosing an entry enables the depth choice only
 * for patterns that contain .gif or .png; any other entry forces 24 bpp. Save writes the bitmap
 * with the selected encoder, or for gif or png at 8 bpp first runs it through OctQuant and saves
 * that output in the matching format.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DalvaLor.Drawing.PixelUtils;
using DalvaLor.Drawing.ColourReduction;

namespace DalvaLor.GUI.ColourControls
{
	/// <summary>
	/// Summary description for ImageCodecChooser.
	/// </summary>
	public class ImageCodecChooser : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox comboBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The combo items are these encoders' FilenameExtension strings, which is how
		/// SelectedCodec maps a selection back to its encoder.
		/// </summary>
		private ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		private RadioButton bpp8RadioButton;
		private RadioButton bpp24RadioButton;

		public ImageCodecChooser()
		{
			InitializeComponent();
			foreach (ImageCodecInfo info in encoders)
			{
				comboBox.Items.Add(info.FilenameExtension);
			}
		}

		public System.Drawing.Imaging.ImageCodecInfo SelectedCodec
		{
			get
			{
				// Returns null when no encoder's pattern matches, as when nothing is selected.
				string extensions = comboBox.SelectedItem as string;
				foreach (ImageCodecInfo info in encoders)
				{
					if (info.FilenameExtension == extensions)
						return info;
				}
				return null;
			}
			set
			{
				if (value != null)
					comboBox.SelectedItem = value.FilenameExtension;
			}
		}

		public string SelectedCodecExtensions
		{
			get
			{
				return comboBox.SelectedItem as string;
			}
			set
			{
				if (value != null)
					comboBox.SelectedItem = value;
			}
		}

		public string SelectedCodecMainExtension
		{
			get
			{
				string exts = SelectedCodecExtensions;
				int n = exts.IndexOf(";");
				if (n == -1)
					n = exts.Length;
				// Starts at 1 to skip the '*': "*.JPG;*.JPEG" has ';' at 5, giving ".JPG", and
				// "*.PNG" has no ';', so n is 5 and the result is ".PNG".
				return exts.Substring(1, n - 1);
			}
		}

		public int BitsPerPixel
		{
			get
			{
				return bpp8RadioButton.Checked ? 8 : 24;
			}
			set
			{
				// Any value other than 8, such as 32, selects 24.
				bpp8RadioButton.Checked = value == 8;
				bpp24RadioButton.Checked = value != 8;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.bpp8RadioButton = new System.Windows.Forms.RadioButton();
			this.bpp24RadioButton = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// comboBox
			// 
			this.comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(152, 21);
			this.comboBox.TabIndex = 0;
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// bpp8RadioButton
			// 
			this.bpp8RadioButton.Location = new System.Drawing.Point(16, 24);
			this.bpp8RadioButton.Name = "bpp8RadioButton";
			this.bpp8RadioButton.Size = new System.Drawing.Size(64, 24);
			this.bpp8RadioButton.TabIndex = 1;
			this.bpp8RadioButton.Text = "8 bpp";
			// 
			// bpp24RadioButton
			// 
			this.bpp24RadioButton.Checked = true;
			this.bpp24RadioButton.Location = new System.Drawing.Point(80, 24);
			this.bpp24RadioButton.Name = "bpp24RadioButton";
			this.bpp24RadioButton.Size = new System.Drawing.Size(64, 24);
			this.bpp24RadioButton.TabIndex = 1;
			this.bpp24RadioButton.TabStop = true;
			this.bpp24RadioButton.Text = "24 bpp";
			// 
			// ImageCodecChooser
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.bpp8RadioButton,
																		  this.comboBox,
																		  this.bpp24RadioButton});
			this.Name = "ImageCodecChooser";
			this.Size = new System.Drawing.Size(150, 48);
			this.ResumeLayout(false);

		}
		#endregion
        #region Member Functions
        
        private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool canSelectDepth = false;
            // Lower-casing makes the test case-insensitive, so a pattern like "*.PNG" matches.
            if (SelectedCodecExtensions.ToLower().IndexOf(".gif") != -1)
                canSelectDepth = true;
            else if (SelectedCodecExtensions.ToLower().IndexOf(".png") != -1)
                canSelectDepth = true;

            if (canSelectDepth)
            {
                bpp8RadioButton.Enabled = true;
                bpp24RadioButton.Enabled = true;
            }
            else
            {
                // Checked is forced before disabling, so BitsPerPixel reads 24 for formats without
                // a depth choice.
                bpp24RadioButton.Checked = true;
                bpp8RadioButton.Enabled = false;
                bpp24RadioButton.Enabled = false;
            }
        }
        
        public void Save(Bitmap toSave, string fileName)
        {
            // Only the first extension in the pattern is compared, lower-cased, e.g. ".gif".
            string ext = SelectedCodecMainExtension.ToLower();
            if (ext == ".gif" && bpp8RadioButton.Checked)
            {
                OctQuant quant = new OctQuant(toSave);
                // The quantiser's Output is saved in place of the original bitmap.
                quant.Output.Save(fileName, ImageFormat.Gif);
            }
            else if (ext == ".png" && bpp8RadioButton.Checked)
            {
                OctQuant quant = new OctQuant(toSave);
                quant.Output.Save(fileName, ImageFormat.Png);
            }
            else
                toSave.Save(fileName, this.SelectedCodec, null);
        }
        #endregion
    }
}
