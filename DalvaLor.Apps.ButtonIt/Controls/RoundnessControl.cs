/*
 * Keeps the width and height of each of the four corner arcs in eight NumericUpDown boxes, and
 * raises ShapeChanged whenever any box changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.Apps.ButtonIt.Controls
{
	/// <summary>
	/// Edits the size of the arc at each corner of a rounded rectangle: a width and a height per
	/// corner, laid out as the corners are.
	/// </summary>
	public class RoundnessControl : System.Windows.Forms.UserControl
	{
		private NumericUpDown[] boxes = new NumericUpDown[8];
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Fires once per box whose value changes, so setting one corner property can raise it
		/// twice.
		/// </summary>
		public event EventHandler ShapeChanged;

		public RoundnessControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Column is i % 4 and row is i / 4, so each row holds two corners, and columns 2 and 3
		/// shift right by 24. For example, box 2 lands at (128,4) and box 5 at (52,32).
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// boxes: width and height of top left, top right, bottom left, bottom right
			// 
			for (int i = 0; i < 8; i++)
			{
				NumericUpDown box = new NumericUpDown();
				box.Maximum = new decimal(200);
				box.Size = new System.Drawing.Size(48, 20);
				box.Location = new System.Drawing.Point((i % 4) * 52 + ((i % 4) >= 2 ? 24 : 0), (i / 4) * 28 + 4);
				box.Name = "box" + i;
				box.TabIndex = i;
				box.ValueChanged += new System.EventHandler(this.box_ValueChanged);
				boxes[i] = box;
				this.Controls.Add(box);
			}
			// 
			// RoundnessControl
			// 
			this.Name = "RoundnessControl";
			this.Size = new System.Drawing.Size(250, 60);
			this.ResumeLayout(false);
		}
		#endregion

		private Size Get(int corner)
		{
			return new Size((int) boxes[corner * 2].Value, (int) boxes[corner * 2 + 1].Value);
		}

		private void Set(int corner, Size size)
		{
			// Clamps to the 0–200 range the boxes allow, so 250 becomes 200 and -5 becomes 0.
			boxes[corner * 2].Value = Math.Max(0, Math.Min(200, size.Width));
			boxes[corner * 2 + 1].Value = Math.Max(0, Math.Min(200, size.Height));
		}

		public Size TopLeft
		{
			get { return Get(0); }
			set { Set(0, value); }
		}

		public Size TopRight
		{
			get { return Get(1); }
			set { Set(1, value); }
		}

		public Size BottomLeft
		{
			get { return Get(2); }
			set { Set(2, value); }
		}

		public Size BottomRight
		{
			get { return Get(3); }
			set { Set(3, value); }
		}

		private void box_ValueChanged(object sender, System.EventArgs e)
		{
			if (ShapeChanged != null)
			{
				ShapeChanged(this, e);
			}
		}
	}
}
