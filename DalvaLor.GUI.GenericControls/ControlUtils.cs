/*
 * Static helpers that build a Label or an ImageButton sized to fit its text, and that resize
 * containers and trackbars. The builders measure the text with a Graphics taken from the new
 * control's window handle. The width is the measured width plus 10 pixels, and the height is fixed
 * at 20.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Controls;

namespace DalvaLor.GUI.GenericControls
{
	/// <summary>
	/// Summary description for ControlUtils.
	/// </summary>
	public class ControlUtils
	{
		public ControlUtils(){}

		public static Label MeasuredLabel(string text)
		{
			// The default name appends "Label" to the text, so "Name" becomes "NameLabel". The
			// text is right aligned and the label gets a 3D border.
			return MeasuredLabel(text, text + "Label", ContentAlignment.MiddleRight, BorderStyle.Fixed3D);
		}

		public static Label MeasuredLabel(string text, string name)
		{
			return MeasuredLabel(text, name, ContentAlignment.MiddleRight, BorderStyle.Fixed3D);
		}

		public static Label MeasuredLabel(string text, string name, ContentAlignment alignment, BorderStyle borderStyle)
		{
			Label l = new Label();
			l.Name = name;
			l.Text = text;
			l.TextAlign = alignment;
			l.BorderStyle = borderStyle;

			// Reading Handle creates the label's window, so the Graphics can measure with the
			// label's own Font.
			Graphics g = Graphics.FromHwnd(l.Handle);

			// The width is truncated before the padding is added: text measured at 42.7 pixels
			// gives 42 + 10 = 52.
			int width = (int)g.MeasureString(l.Text, l.Font).Width + 10;
			l.Size = new Size(width, 20);

			return l;
		}

		public static Button MeasuredButton(string text)
		{
			return MeasuredButton(text, text + "Button", ContentAlignment.MiddleRight);
		}

		public static Button MeasuredButton(string text, string name, ContentAlignment alignment)
		{
			// An ImageButton is returned typed as Button. Its text is assigned only after sizing,
			// because the width is measured from the text parameter.
			Button b = new ImageButton();
			b.Name = name;
			b.TextAlign = alignment;

			Graphics g = Graphics.FromHwnd(b.Handle);

			int width = (int)g.MeasureString(text, b.Font).Width + 10;
			b.Size = new Size(width, 20);

			b.Text = text;

			return b;
		}

		/// <summary>
		/// Only direct children count. With no children, the container becomes exactly
		/// additionalWidth by additionalHeight.
		/// </summary>
		public static void SizeToChildren(Control container, int additionalWidth, int additionalHeight)
		{
			int cWidth = 0, cHeight = 0;
			foreach (Control c in container.Controls)
			{
				cWidth = Math.Max(c.Right, cWidth);
				cHeight = Math.Max(c.Bottom, cHeight);
			}
			container.Width = cWidth + additionalWidth;
			container.Height = cHeight + additionalHeight;
		}

		public static void ResizeTrackbars(Control parent, int height)
		{
			foreach (Control c in parent.Controls)
			{
				TrackBar t = c as TrackBar;
				if (t != null) 
				{
					// AutoSize is turned off first because a TrackBar with AutoSize on keeps its
					// own height.
					t.AutoSize = false;
					t.Size = new Size(t.Width, height);
				}
			}
		}
	}
}
