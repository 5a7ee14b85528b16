/*
 * A modal font dialog that lists the installed families, each drawn in its own face, with size,
 * bold and italic controls. ChooseFont shows it, or the standard FontDialog when the shared
 * TraditionalView flag is set, and returns a Font built from the controls.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Controls;

namespace DalvaLor.GUI.FontControls
{
	/// <summary>
	/// A font dialog that shows each font family in its own face, large enough to judge it, with
	/// its size and style.
	/// </summary>
	public class BigFontDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Static, so the setting is shared by every caller of ChooseFont.
		/// </summary>
		private static bool traditionalView = false;

		private System.Windows.Forms.ListBox familyListBox;
		private System.Windows.Forms.NumericUpDown sizeUpDown;
		private System.Windows.Forms.CheckBox boldCheckBox;
		private System.Windows.Forms.CheckBox italicCheckBox;
		private System.Windows.Forms.Label sizeLabel;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private System.ComponentModel.Container components = null;

		public BigFontDialog()
		{
			InitializeComponent();
			// The list items are plain family-name strings; SelectedFont reads and selects them by
			// name.
			foreach (FontFamily family in new InstalledFontCollection().Families)
			{
				familyListBox.Items.Add(family.Name);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.familyListBox = new System.Windows.Forms.ListBox();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.sizeUpDown = new System.Windows.Forms.NumericUpDown();
			this.boldCheckBox = new System.Windows.Forms.CheckBox();
			this.italicCheckBox = new System.Windows.Forms.CheckBox();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// familyListBox
			// 
			this.familyListBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.familyListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.familyListBox.ItemHeight = 32;
			this.familyListBox.Location = new System.Drawing.Point(8, 8);
			this.familyListBox.Name = "familyListBox";
			this.familyListBox.Size = new System.Drawing.Size(416, 324);
			this.familyListBox.TabIndex = 0;
			this.familyListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.familyListBox_DrawItem);
			// 
			// sizeLabel
			// 
			this.sizeLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.sizeLabel.Location = new System.Drawing.Point(8, 344);
			this.sizeLabel.Name = "sizeLabel";
			this.sizeLabel.Size = new System.Drawing.Size(32, 20);
			this.sizeLabel.TabIndex = 1;
			this.sizeLabel.Text = "Size";
			// 
			// sizeUpDown
			// 
			this.sizeUpDown.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.sizeUpDown.DecimalPlaces = 1;
			this.sizeUpDown.Location = new System.Drawing.Point(40, 342);
			this.sizeUpDown.Maximum = new decimal(200);
			this.sizeUpDown.Minimum = new decimal(1);
			this.sizeUpDown.Name = "sizeUpDown";
			this.sizeUpDown.Size = new System.Drawing.Size(56, 20);
			this.sizeUpDown.TabIndex = 2;
			this.sizeUpDown.Value = new decimal(16);
			// 
			// boldCheckBox
			// 
			this.boldCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.boldCheckBox.Location = new System.Drawing.Point(104, 342);
			this.boldCheckBox.Name = "boldCheckBox";
			this.boldCheckBox.Size = new System.Drawing.Size(56, 20);
			this.boldCheckBox.TabIndex = 3;
			this.boldCheckBox.Text = "Bold";
			// 
			// italicCheckBox
			// 
			this.italicCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.italicCheckBox.Location = new System.Drawing.Point(160, 342);
			this.italicCheckBox.Name = "italicCheckBox";
			this.italicCheckBox.Size = new System.Drawing.Size(56, 20);
			this.italicCheckBox.TabIndex = 4;
			this.italicCheckBox.Text = "Italic";
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(264, 336);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(160, 32);
			this.okCancel1.TabIndex = 5;
			// 
			// BigFontDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 373);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.italicCheckBox,
																		  this.boldCheckBox,
																		  this.sizeUpDown,
																		  this.sizeLabel,
																		  this.familyListBox});
			this.Name = "BigFontDialog";
			this.Text = "Choose a Font";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// When true, fonts are chosen with the standard font dialog instead.
		/// </summary>
		public static bool TraditionalView
		{
			get
			{
				return traditionalView;
			}
			set
			{
				traditionalView = value;
			}
		}

		/// <summary>
		/// The font shown as chosen; null when no family is selected.
		/// </summary>
		public Font SelectedFont
		{
			get
			{
				if (familyListBox.SelectedItem == null)
				{
					return null;
				}
				// FontStyle.Regular is 0, so the OR gives Regular, Bold, Italic or both.
				FontStyle style = (boldCheckBox.Checked ? FontStyle.Bold : FontStyle.Regular) | (italicCheckBox.Checked ? FontStyle.Italic : FontStyle.Regular);
				// The size comes from sizeUpDown, which holds 1 to 200 with one decimal place.
				return new Font((string) familyListBox.SelectedItem, (float) sizeUpDown.Value, style);
			}
			set
			{
				familyListBox.SelectedItem = value.FontFamily.Name;
				// value.Size must lie within sizeUpDown's range of 1 to 200, or setting Value
				// throws.
				sizeUpDown.Value = (decimal) value.Size;
				boldCheckBox.Checked = value.Bold;
				italicCheckBox.Checked = value.Italic;
			}
		}

		/// <summary>
		/// Lets the user choose a font, starting from the given one, in this dialog or, with
		/// TraditionalView, in the standard one. Returns null when the user cancels.
		/// </summary>
		public static Font ChooseFont(Font font)
		{
			if (traditionalView)
			{
				FontDialog fontDialog = new FontDialog();
				fontDialog.Font = font;
				return fontDialog.ShowDialog() == DialogResult.OK ? fontDialog.Font : null;
			}
			BigFontDialog dialog = new BigFontDialog();
			if (font != null)
			{
				dialog.SelectedFont = font;
			}
			// Even after OK this can be null when no family was selected.
			return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedFont : null;
		}

		private void familyListBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// DrawItem can arrive with index -1 when there is no item to draw.
			if (e.Index < 0)
			{
				return;
			}
			e.DrawBackground();
			string name = (string) familyListBox.Items[e.Index];
			// Every name is drawn at 16 pixels, whatever size is chosen, inside the 32 pixel rows;
			// the font is disposed once drawn.
			using (Font font = new Font(name, 16f, FontStyle.Regular, GraphicsUnit.Pixel))
			{
				e.Graphics.DrawString(name, font, new SolidBrush(e.ForeColor), e.Bounds.Left + 2, e.Bounds.Top + 4);
			}
		}
	}
}
