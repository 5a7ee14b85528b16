/*
 * A user control that combines a colour circle, an alpha track bar, a hex text box and a grid of
 * saved-colour swatches. Colour joins the track bar value as alpha with the circle's RGB, and
 * setting it pushes alpha to the track bar and then the colour to the circle. A change from the
 * circle refreshes the hex box, unless the change came from typing, and raises ColourChanged; a
 * track bar scroll raises it directly. The swatches are rebuilt on load and on every resize,
 * reading and writing a static ResX store under keys "savedColour.N".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.Misc.Utilities;
using DalvaLor.GUI.GenericControls;

namespace DalvaLor.GUI.ColourControls
{
	/// <summary>
	/// Summary description for ColourPicker.
	/// </summary>
	public class ColourPicker : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Pixel width of each swatch square, and also the offset of the first swatch from the
        /// group box's top-left corner.
        /// </summary>
        private const int sideLength = 20;
        
		private System.EventHandler colorChangedDelegate;

		private System.Windows.Forms.Panel transparentPanel;
		private System.Windows.Forms.Label opaqueLabel;
		private System.Windows.Forms.Label transLabel;
		private System.Windows.Forms.TrackBar transparentTrackBar;
		private System.Windows.Forms.GroupBox savedGroupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox webColorTextBox;
		private System.ComponentModel.Container components = null;
		private ColourCircle colourCircle;
        /// <summary>
        /// Static, so every ColourPicker instance shares one store of saved colours.
        /// </summary>
        private static ResX coloursResX = new ResX("Colours.resx", false);
		
		public ColourPicker()
		{
			InitializeComponent();
		}

		public Color Colour
		{
			// The track bar runs from 0 to 255, so its value is a valid alpha; a bar at 128 with a
			// red circle gives ARGB (128, 255, 0, 0).
			get { return Color.FromArgb(transparentTrackBar.Value, colourCircle.Colour); }
			set
			{
				// The alpha is set first, so ColourChanged from the circle already reports it.
				transparentTrackBar.Value = (int)value.A;
				colourCircle.Colour = value;
			}
		}

		public bool AllowTransparent
		{
			get { return transparentPanel.Visible; }
			set
			{
				transparentPanel.Visible = value;
                // When shown, the transparency panel sits above the group box; when hidden, the
                // box moves up into its place and grows, leaving 8 pixels at the bottom.
                if (value)
                    savedGroupBox.Top = transparentPanel.Bottom;
                else
                    savedGroupBox.Top = transparentPanel.Top;
                savedGroupBox.Height = Height - savedGroupBox.Top - 8;
			}
		}

		public event EventHandler ColourChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				colorChangedDelegate += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{ 
				colorChangedDelegate -= value;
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
			this.colourCircle = new ColourCircle();
			this.webColorTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.savedGroupBox = new System.Windows.Forms.GroupBox();
			this.transLabel = new System.Windows.Forms.Label();
			this.opaqueLabel = new System.Windows.Forms.Label();
			this.transparentTrackBar = new System.Windows.Forms.TrackBar();
			this.transparentPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.transparentTrackBar)).BeginInit();
			this.transparentPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// colourCircle
			// 
			this.colourCircle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.colourCircle.Colour = System.Drawing.Color.FromArgb(0, 0, 0);
			this.colourCircle.Name = "colourCircle";
			this.colourCircle.Size = new System.Drawing.Size(280, 288);
			this.colourCircle.TabIndex = 1;
			this.colourCircle.ColourChanged += new System.EventHandler(this.colourCircle_ColourChanged);
			// 
			// webColorTextBox
			// 
			this.webColorTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.webColorTextBox.Location = new System.Drawing.Point(112, 288);
			this.webColorTextBox.MaxLength = 6;
			this.webColorTextBox.Name = "webColorTextBox";
			this.webColorTextBox.Size = new System.Drawing.Size(88, 20);
			this.webColorTextBox.TabIndex = 5;
			this.webColorTextBox.Text = "";
			this.webColorTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.webColorTextBox_KeyPress);
			// 
			// label1
			// 
			this.label1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.label1.Location = new System.Drawing.Point(0, 288);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "HTML colour: #";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// savedGroupBox
			// 
			this.savedGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Bottom)));
			this.savedGroupBox.Location = new System.Drawing.Point(8, 344);
			this.savedGroupBox.Name = "savedGroupBox";
			this.savedGroupBox.Size = new System.Drawing.Size(272, 104);
			this.savedGroupBox.TabIndex = 6;
			this.savedGroupBox.TabStop = false;
			this.savedGroupBox.Text = "Saved Colours (Right click a box to save current)";
			// 
			// transLabel
			// 
			this.transLabel.Location = new System.Drawing.Point(8, 0);
			this.transLabel.Name = "transLabel";
			this.transLabel.Size = new System.Drawing.Size(72, 16);
			this.transLabel.TabIndex = 4;
			this.transLabel.Text = "Transparent";
			this.transLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// opaqueLabel
			// 
			this.opaqueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.opaqueLabel.Location = new System.Drawing.Point(240, 0);
			this.opaqueLabel.Name = "opaqueLabel";
			this.opaqueLabel.Size = new System.Drawing.Size(48, 16);
			this.opaqueLabel.TabIndex = 4;
			this.opaqueLabel.Text = "Opaque";
			this.opaqueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// transparentTrackBar
			// 
			this.transparentTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.transparentTrackBar.LargeChange = 48;
			this.transparentTrackBar.Location = new System.Drawing.Point(80, 0);
			this.transparentTrackBar.Maximum = 255;
			this.transparentTrackBar.Name = "transparentTrackBar";
			this.transparentTrackBar.Size = new System.Drawing.Size(160, 42);
			this.transparentTrackBar.SmallChange = 16;
			this.transparentTrackBar.TabIndex = 7;
			this.transparentTrackBar.TickFrequency = 16;
			this.transparentTrackBar.Scroll += new System.EventHandler(this.transparentTrackBar_Scroll);
			// 
			// transparentPanel
			// 
			this.transparentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.transparentPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						   this.opaqueLabel,
																						   this.transLabel,
																						   this.transparentTrackBar});
			this.transparentPanel.Location = new System.Drawing.Point(0, 312);
			this.transparentPanel.Name = "transparentPanel";
			this.transparentPanel.Size = new System.Drawing.Size(288, 32);
			this.transparentPanel.TabIndex = 8;
			// 
			// ColourPicker
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.transparentPanel,
																		  this.savedGroupBox,
																		  this.webColorTextBox,
																		  this.label1,
																		  this.colourCircle});
			this.Name = "ColourPicker";
			this.Size = new System.Drawing.Size(288, 456);
			this.Resize += new System.EventHandler(this.ColourPicker_Resize);
			this.Load += new System.EventHandler(this.ColourPicker_Load);
			((System.ComponentModel.ISupportInitialize)(this.transparentTrackBar)).EndInit();
			this.transparentPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Member Functions

        /// <summary>
        /// Set while typed text is applied, so colourCircle_ColourChanged does not overwrite the
        /// box mid-keystroke; the key itself is then let through.
        /// </summary>
        private bool dontChangeText = false;
        
		private void webColorTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Control keys such as Backspace are left to the text box and do not change the
			// colour.
			if (char.IsControl(e.KeyChar))
				return;

			string validChars = "0123456789abcdefABCDEF";
			// Rejects non-hex characters, and a seventh character when the box is full with no
			// selection to replace.
			if (validChars.IndexOf(e.KeyChar) == -1 || (webColorTextBox.Text.Length == 6 && webColorTextBox.SelectionLength == 0))
			{
				e.Handled = true;
				return;
			}
			string oldText = webColorTextBox.Text;
			// Builds the text as it will look after the key, replacing any selection: "ab12" with
			// the caret at 2 and key 'f' gives "abf12".
			string text = oldText.Substring(0, webColorTextBox.SelectionStart) +
                e.KeyChar.ToString() + oldText.Substring(webColorTextBox.SelectionStart + webColorTextBox.SelectionLength);
			// Pads on the right to six digits, so "abf12" becomes "#abf120" and partial input
			// still reads as a full colour.
			text = "#" + text + new string('0', 6 - text.Length);
			dontChangeText = true;
			// The typed text holds no alpha, so the chosen transparency is kept.
			Colour = Color.FromArgb(transparentTrackBar.Value, ColorTranslator.FromHtml(text));
			dontChangeText = false;
			Dbg.WriteLine(0, "text: {0} ctl.text: {1}", text, webColorTextBox.Text);
		}

		private void ColourPicker_Load(object sender, System.EventArgs e)
		{
			ControlUtils.ResizeTrackbars(transparentPanel, 16);
			CreateSavedColours();
		}

        private void panel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            // Tag carries the index given in CreateSavedColours. A right click stores the current
            // colour, alpha included, under that index; a left click loads the swatch through the
            // Colour setter, so alpha changes too.
            Panel panel = sender as Panel;
            int idx = (int)panel.Tag;
            if (args.Button == MouseButtons.Right)
            {
                coloursResX.Set("savedColour." + idx, Colour);
                panel.BackColor = Colour;
            }
            else if (args.Button == MouseButtons.Left)
            {
                Colour = panel.BackColor;
            }
        }

		private void ColourPicker_Resize(object sender, System.EventArgs e)
		{
			CreateSavedColours();
		}

        private void CreateSavedColours()
        {
            // Squares step by 25 pixels from 20. For a 272 by 104 box, x runs 20 to 220 (below
            // 242) and y runs 20, 45, 70 (below 74), giving 9 by 3 = 27 swatches with indices 0 to
            // 26.
            int squareSize = sideLength;
            int index = 0;
            int x;
            int y;

            int boxSize = 5;

            int squarePlusBoxSize = squareSize + boxSize;

            // The old swatches are disposed, so their window handles do not pile up.
            Control[] oldPanels = new Control[savedGroupBox.Controls.Count];
            savedGroupBox.Controls.CopyTo(oldPanels, 0);
            savedGroupBox.Controls.Clear();
            foreach (Control oldPanel in oldPanels)
                oldPanel.Dispose();
            // Indices run row by row, so a resize changes which position shows which key, but not
            // the colour stored under each key.
            for (y = sideLength; y < savedGroupBox.Height - squareSize - 10; y += squarePlusBoxSize)
            {
                for (x = sideLength; x < savedGroupBox.Width - squareSize - 10; x += squarePlusBoxSize)
                {
                    Panel panel = new Panel();
                    panel.Location = new Point(x, y);
                    panel.Size = new Size(squareSize, squareSize);
                    // An index with nothing saved shows white.
                    panel.BackColor = (Color)coloursResX.Get("savedColour." + index, Color.White);
                    panel.BorderStyle = BorderStyle.Fixed3D;
                    panel.MouseUp += new MouseEventHandler(panel_MouseUp);
                    panel.Tag = index;
                    savedGroupBox.Controls.Add(panel);
                    index++;
                }
            }
        }

		private void colourCircle_ColourChanged(object sender, System.EventArgs e)
		{
			if (!dontChangeText)
				webColorTextBox.Text = ColorTranslator.ToHtml(this.Colour).Substring(1);
			OnColourChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Only alpha changes here, so the circle and the RGB-only text box stay as they are.
		/// </summary>
		private void transparentTrackBar_Scroll(object sender, System.EventArgs e)
		{
			OnColourChanged(EventArgs.Empty);
		}

		private void OnColourChanged(EventArgs e)
		{
			if (colorChangedDelegate != null)
				colorChangedDelegate(this, e);
		}
		#endregion
	}
}
