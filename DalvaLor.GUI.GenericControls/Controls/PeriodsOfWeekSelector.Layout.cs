using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public partial class PeriodsOfWeekSelector
	{
		/// <summary>
		/// Fits the grid into the control: time labels on the left, day labels above, the current
		/// time below, and the weekend columns shaded.
		/// </summary>
		private void PeriodsOfWeekSelector_Layout(object sender, LayoutEventArgs e)
		{
			cellsRect = new Rectangle(48, 20, Math.Max(Width - 52, 7), Math.Max(Height - 40, periodsPerDay));
			cellSize = new SizeF(cellsRect.Width / 7f, cellsRect.Height / (float) periodsPerDay);
			weekendRect = MapRect(5, 0, 6, periodsPerDay - 1);
			curTimeRect = new Rectangle(cellsRect.Left, cellsRect.Bottom + 2, 100, 16);
			Invalidate();
		}
	}
}
