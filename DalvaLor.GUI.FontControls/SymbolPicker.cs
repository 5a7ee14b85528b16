/*
 * Draws characters 33 to 255 of one font in a grid of 40 pixel cells below a font combo box. Each
 * click on a cell adds its character to, or removes it from, an ordered list of picked Symbols.
 * The combo box is filled from Fonts when the control loads. Picking a font sets currentFont,
 * which painting, hit testing and the picked check all rely on. A pick is matched on both
 * character and font name, so one character in two fonts counts as two picks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.FontControls
{
	/// <summary>
	/// Shows the characters of a chosen font in a grid; clicking a character picks it (or, when
	/// it was picked already, puts it back).
	/// </summary>
	public class SymbolPicker : System.Windows.Forms.UserControl
	{
		private const int cellSize = 40;
		/// <summary>
		/// Characters 33 to 255 give 223 cells; space and control characters are left out.
		/// </summary>
		private const int firstChar = 33;
		private const int lastChar = 255;

		/// <summary>
		/// A picked character with the font it was picked in.
		/// </summary>
		public class Symbol
		{
			private string str;
			private Font font;

			public Symbol(string str, Font font)
			{
				this.str = str;
				this.font = font;
			}

			public string Str
			{
				get
				{
					return str;
				}
			}

			public Font Font
			{
				get
				{
					return font;
				}
			}
		}

		private System.Windows.Forms.ComboBox fontComboBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Read once, in SymbolPicker_Load, where each entry is cast to string.
		/// </summary>
		private ArrayList fonts = new ArrayList();
		private ArrayList selectedSymbols = new ArrayList();
		private bool autoSizeHeight = false;
		private Font currentFont;

		public SymbolPicker()
		{
			InitializeComponent();
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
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
		private void InitializeComponent()
		{
			this.fontComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// fontComboBox
			// 
			this.fontComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.fontComboBox.Location = new System.Drawing.Point(4, 4);
			this.fontComboBox.Name = "fontComboBox";
			this.fontComboBox.Size = new System.Drawing.Size(240, 21);
			this.fontComboBox.TabIndex = 0;
			this.fontComboBox.SelectedIndexChanged += new System.EventHandler(this.fontComboBox_SelectedIndexChanged);
			// 
			// SymbolPicker
			// 
			this.Controls.Add(this.fontComboBox);
			this.Name = "SymbolPicker";
			this.Size = new System.Drawing.Size(400, 400);
			this.Load += new System.EventHandler(this.SymbolPicker_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SymbolPicker_MouseDown);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The names of the fonts offered.
		/// </summary>
		public ArrayList Fonts
		{
			get
			{
				return fonts;
			}
			set
			{
				fonts = value;
			}
		}

		/// <summary>
		/// When true the control grows or shrinks in height to show every character.
		/// </summary>
		public bool AutoSizeHeight
		{
			// Set only. Setting true resizes at once, and OnResize keeps the height fitted
			// afterwards.
			set
			{
				autoSizeHeight = value;
				FitHeight();
			}
		}

		/// <summary>
		/// The Symbols picked, in the order they were picked.
		/// </summary>
		public ICollection SelectedSymbols
		{
			get
			{
				return selectedSymbols;
			}
		}

		private int Columns
		{
			get
			{
				// At least 1, so CellRectangle never divides by zero on a control narrower than a
				// cell. A width of 400 gives 10 columns.
				return Math.Max(Width / cellSize, 1);
			}
		}

		private int GridTop
		{
			get
			{
				return fontComboBox.Bottom + 4;
			}
		}

		private Rectangle CellRectangle(int index)
		{
			// Cells run left to right, then down. With 10 columns, index 25 sits at x 200, y
			// GridTop + 80.
			return new Rectangle((index % Columns) * cellSize, GridTop + (index / Columns) * cellSize, cellSize, cellSize);
		}

		private void FitHeight()
		{
			if (autoSizeHeight)
			{
				// With 10 columns the last index, 222, is in row 22, so its Bottom is GridTop +
				// 920. The extra pixel keeps the cell's bottom border inside the control. Setting
				// Height raises OnResize, which calls this again, but the height is already the
				// same, so it stops there.
				Height = CellRectangle(lastChar - firstChar).Bottom + 1;
			}
		}

		private int IndexOfSelected(string str)
		{
			for (int i = 0; i < selectedSymbols.Count; i++)
			{
				Symbol symbol = (Symbol) selectedSymbols[i];
				// Fonts are compared by name, not by object, because a new Font is created on each
				// combo box change. currentFont must be non-null; both callers check it first.
				if (symbol.Str == str && symbol.Font.Name == currentFont.Name)
				{
					return i;
				}
			}
			return -1;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			FitHeight();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			if (currentFont == null)
			{
				return;
			}
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			for (int c = firstChar; c <= lastChar; c++)
			{
				Rectangle cell = CellRectangle(c - firstChar);
				string str = ((char) c).ToString();
				if (IndexOfSelected(str) >= 0)
				{
					pe.Graphics.FillRectangle(SystemBrushes.Highlight, cell);
				}
				pe.Graphics.DrawRectangle(SystemPens.ControlDark, cell);
				pe.Graphics.DrawString(str, currentFont, SystemBrushes.ControlText, cell, format);
			}
		}

		private void SymbolPicker_Load(object sender, System.EventArgs e)
		{
			fontComboBox.Items.Clear();
			foreach (string name in fonts)
			{
				fontComboBox.Items.Add(name);
			}
			if (fontComboBox.Items.Count > 0)
			{
				fontComboBox.SelectedIndex = 0;
			}
		}

		private void fontComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The 20 pixel font fits the 40 pixel cells. Symbols already picked keep the Font they
			// were picked in.
			currentFont = new Font((string) fontComboBox.SelectedItem, 20f, FontStyle.Regular, GraphicsUnit.Pixel);
			Invalidate();
		}

		private void SymbolPicker_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Ignores clicks above the grid and right of the last full column.
			if (currentFont == null || e.Y < GridTop || e.X >= Columns * cellSize)
			{
				return;
			}
			// The inverse of CellRectangle. With GridTop 29 and 10 columns, a click at (85, 110)
			// is row 2, column 2, giving 33 + 22 = 55.
			int c = firstChar + ((e.Y - GridTop) / cellSize) * Columns + e.X / cellSize;
			// The last row can be partly filled, so clicks past the final character are dropped.
			if (c > lastChar)
			{
				return;
			}
			string str = ((char) c).ToString();
			int index = IndexOfSelected(str);
			if (index >= 0)
			{
				// A second click on a picked character removes it.
				selectedSymbols.RemoveAt(index);
			}
			else
			{
				selectedSymbols.Add(new Symbol(str, currentFont));
			}
			Invalidate();
		}
	}
}
