/*
 * Lays controls out in rows and columns by recursion. Each grid holds one column in its left
 * panel. Past a splitter, it holds either a scrolling panel for the last column or a nested
 * ControlGrid for the remaining columns. AddRow stacks each row at a running bottom offset, keeps
 * the first control and passes the rest rightward. Setting NumColumns rebuilds the right-hand side
 * and discards its rows, so set it before adding any rows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public class ControlGrid : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Panel leftHandPanel;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Panel rightHandPanel;
		private System.Windows.Forms.Panel leftHandContainerPanel;
		private System.Windows.Forms.Panel rightHandContainerPanel;
		private System.Windows.Forms.Panel allPanel = null;
		private System.Windows.Forms.Splitter splitter1;
		/// <summary>
		/// Setting this replaces the right-hand content: 2 builds a scrolling panel for the final
		/// column, 3 or more builds a nested grid, and 0 or 1 throws an ApplicationException.
		/// </summary>
		public int NumColumns {
			get {
				return numColumns;
			}
			set {
				numColumns = value;
				// Rows already on the right are dropped here, and both references are reset so
				// that only the branch chosen below is non-null.
				rightHandContainerPanel.Controls.Clear();
				rightHandSubPanel = null;
				rightHandControlGrid = null;
				switch (numColumns) {
					case 0:
					case 1:
						throw new ApplicationException("Control grid must have at least one column!");
					case 2:
						rightHandSubPanel = new Panel();
						rightHandSubPanel.AutoScroll = true;
						rightHandSubPanel.Name = "rightHandSubPanel";
						rightHandSubPanel.Size = rightHandContainerPanel.Size;
						rightHandSubPanel.TabIndex = 0;
						rightHandSubPanel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
							AnchorStyles.Right);
						rightHandSubPanel.Left = splitter1.Right;
						rightHandContainerPanel.Controls.Add(rightHandSubPanel);
						break;
					default:
						// The nested grid takes the remaining columns, so each level handles one
						// column: 3 gives a nested grid with its default of 2, 4 one with 3.
						rightHandControlGrid = new ControlGrid();
						if (numColumns > 3)
							rightHandControlGrid.NumColumns = numColumns - 1;
						rightHandControlGrid.AutoScroll = false;
						rightHandControlGrid.Name = "rightHandSubPanel";
						rightHandControlGrid.Size = rightHandContainerPanel.Size;
						rightHandControlGrid.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
							AnchorStyles.Right);
						rightHandControlGrid.TabIndex = 0;
						rightHandControlGrid.Left = splitter1.Right;
						rightHandContainerPanel.Controls.Add(rightHandControlGrid);
						break;
				}
			}
		}
		private int numColumns = 2;
		private ControlGrid rightHandControlGrid = null;
		private Panel rightHandSubPanel = null;
		/// <summary>
		/// Y offset where the next row starts; each nesting level advances its own copy by the same
		/// amount per row, which keeps the columns aligned.
		/// </summary>
		private int bottom = 0;
		private System.ComponentModel.Container components = null;

		public ControlGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Must follow InitializeComponent, because the setter uses rightHandContainerPanel and
			// splitter1.
			NumColumns = 2;
		}

		/// <summary>
		/// Places controls[idx..], where idx is the column this level owns, and the tail length
		/// must equal NumColumns. Every control in the array gets Top set to bottom, and bottom
		/// grows by the tallest plus 3. For example, heights 16, 32 and 16 give Top 0 and bottom
		/// 35, so the next row starts at 35.
		/// </summary>
		public void AddRow (Control[] controls, int idx)
		{
			if (controls.Length-idx != numColumns) {
				throw new ApplicationException ("Invalid row - wrong number of columns!");
			}
			int i = 0;
			foreach (Control c in controls) {
				i = Math.Max (i, c.Height);
				c.Top = bottom;
			}
			bottom += i+3;
			allPanel.Height = bottom;
			leftHandContainerPanel.Controls.Add(controls[idx]);
			// With two controls left, the last goes into the plain panel; otherwise the nested
			// grid takes the next column with idx+1 and repeats the height step.
			if (idx == controls.Length-2) {
				rightHandSubPanel.Controls.Add (controls [idx+1]);
			} else {
				rightHandControlGrid.AddRow (controls, idx+1);
			}
		}

		public void AddRow (Control[] controls)
		{
			AddRow(controls, 0);
		}

		public void AddRow (Object[] data)
		{
			int i = 0;
			Control[] controls = new Control[data.Length];
			foreach (Object o in data) {
				controls[i++] = ControlFor (o);
			}
			AddRow(controls);
		}

		/// <summary>
		/// Resets the row offset here and, through the recursive Clear, in nested grids, so new
		/// rows start at the top.
		/// </summary>
		public void Clear() {
			leftHandContainerPanel.Controls.Clear();
			if (rightHandControlGrid != null) {
				rightHandControlGrid.Clear();
			}
			if (rightHandSubPanel != null) {
				rightHandSubPanel.Controls.Clear();
			}
			bottom = 0;
		}

		/// <summary>
		/// Passes a Control through unchanged, wraps an Image in a PictureBox of its size, and
		/// otherwise shows ToString in a Label; data must not be null.
		/// </summary>
		public Control ControlFor (Object data)
		{
			Control c = data as Control;
			if (c != null) {
				return c;
			}
			Image image = data as Image;
			if (image != null) {
				PictureBox pb = new PictureBox ();
				pb.Image = image;
				pb.Size = image.Size;
				return pb;
			}
				
			String s = data.ToString ();
			Label l = new Label ();
			l.Font = this.Font;
			// The text is measured in the grid's font and padded by 4 pixels each way, so a 50 by
			// 13 measurement gives a 54 by 17 label.
			Graphics g = l.CreateGraphics();
			SizeF sz = g.MeasureString (s, l.Font);
			sz.Width += 4.0f;
			sz.Height += 4.0f;
			l.Size = sz.ToSize();
			l.Text = s;
			return l;
		}

		public static Label GetLabel (string text)
		{
			Label l = new Label ();
			l.Size = new System.Drawing.Size(100, 16);
			l.Text = text;
			l.BorderStyle = BorderStyle.FixedSingle;
			return l;
		}

		private static void AddStandardRow (ControlGrid grid, string name)
		{
			Label l1 = GetLabel (name + " Col 1");
			Label l3 = GetLabel (name + " Col 2");
			Label l4 = GetLabel (name + " Col 3");
			grid.AddRow (new Control[]{l1, l3, l4});
		}

		/// <summary>
		/// Shows a three-column sample in a modal dialog; its 32-pixel middle cell exercises the
		/// tallest-control row height.
		/// </summary>
		public static void Test()
		{
			Label l1 = GetLabel ("Row 1 Col 1");
			Label l3 = GetLabel ("Row 1 Col 2\r\nHas two lines");
			l3.Height = 32;
			Label l4 = GetLabel ("Row 1 Col 3");
			ControlGrid grid = new ControlGrid();
			grid.NumColumns = 3;
			grid.AddRow (new Control[]{l1, l3, l4});
			AddStandardRow (grid, "Row 2");
			AddStandardRow (grid, "Row 3");
			AddStandardRow (grid, "Row 4");
			AddStandardRow (grid, "Row 5");
			AddStandardRow (grid, "Row 6");
			DalvaLor.GUI.GenericControls.Dialogs.ControlTest w = 
				new DalvaLor.GUI.GenericControls.Dialogs.ControlTest();
			w.Control = grid;
			w.ShowDialog();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.leftHandPanel = new System.Windows.Forms.Panel();
			this.leftHandContainerPanel = new System.Windows.Forms.Panel();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.rightHandPanel = new System.Windows.Forms.Panel();
			this.rightHandContainerPanel = new System.Windows.Forms.Panel();
			this.allPanel = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.leftHandPanel.SuspendLayout();
			this.mainPanel.SuspendLayout();
			this.rightHandPanel.SuspendLayout();
			this.allPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// leftHandPanel
			// 
			this.leftHandPanel.BackColor = System.Drawing.SystemColors.Control;
			this.leftHandPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.leftHandContainerPanel});
			this.leftHandPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftHandPanel.Name = "leftHandPanel";
			this.leftHandPanel.Size = new System.Drawing.Size(128, 278);
			this.leftHandPanel.TabIndex = 0;
			// 
			// leftHandContainerPanel
			// 
			this.leftHandContainerPanel.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.leftHandContainerPanel.BackColor = System.Drawing.SystemColors.Control;
			this.leftHandContainerPanel.Name = "leftHandContainerPanel";
			this.leftHandContainerPanel.Size = new System.Drawing.Size(128, 278);
			this.leftHandContainerPanel.TabIndex = 0;
			// 
			// mainPanel
			// 
			this.mainPanel.AutoScroll = true;
			this.mainPanel.BackColor = System.Drawing.SystemColors.Control;
			this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mainPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.allPanel});
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(440, 280);
			this.mainPanel.TabIndex = 3;
			// 
			// rightHandPanel
			// 
			this.rightHandPanel.BackColor = System.Drawing.SystemColors.Control;
			this.rightHandPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.rightHandContainerPanel});
			this.rightHandPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightHandPanel.Name = "rightHandPanel";
			this.rightHandPanel.Size = new System.Drawing.Size(438, 278);
			this.rightHandPanel.TabIndex = 3;
			// 
			// rightHandContainerPanel
			// 
			this.rightHandContainerPanel.BackColor = System.Drawing.SystemColors.Control;
			this.rightHandContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightHandContainerPanel.Name = "rightHandContainerPanel";
			this.rightHandContainerPanel.Size = new System.Drawing.Size(438, 278);
			this.rightHandContainerPanel.TabIndex = 0;
			// 
			// allPanel
			// 
			this.allPanel.BackColor = System.Drawing.SystemColors.Control;
			this.allPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.splitter1,
																				   this.leftHandPanel,
																				   this.rightHandPanel});
			this.allPanel.Name = "allPanel";
			this.allPanel.Size = new System.Drawing.Size(438, 278);
			this.allPanel.TabIndex = 4;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.splitter1.Location = new System.Drawing.Point(128, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(8, 278);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
			// 
			// ControlGrid
			// 
			this.AutoScroll = true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mainPanel});
			this.Name = "ControlGrid";
			this.Size = new System.Drawing.Size(440, 280);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ControlGrid_Layout);
			this.leftHandPanel.ResumeLayout(false);
			this.mainPanel.ResumeLayout(false);
			this.rightHandPanel.ResumeLayout(false);
			this.allPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Keeps the right-hand panel or nested grid starting at the splitter's new right edge.
		/// </summary>
		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e) {
			if (rightHandControlGrid != null) {
				rightHandControlGrid.Left = splitter1.Right;
			}
			if (rightHandSubPanel != null) {
				rightHandSubPanel.Left = splitter1.Right;
			}
		}

		private void ControlGrid_Layout (object sender, System.Windows.Forms.LayoutEventArgs e) {
			mainPanel.Width = this.Width;
			mainPanel.Height = this.Height;
		}
		
		

	}
}
