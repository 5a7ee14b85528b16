// Stand-in for the Crownwood.Magic docking library (no registry serves it): only what the style
// editor calls, on plain Windows Forms controls.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
	/// <summary>
	/// The tab strip of a docked window.
	/// </summary>
	public class TabControl : System.Windows.Forms.TabControl
	{
		public enum VisualAppearance
		{
			MultiForm,
			MultiBox,
			MultiDocument
		}

		private VisualAppearance appearance = VisualAppearance.MultiForm;

		public bool PositionTop
		{
			get { return Alignment == TabAlignment.Top; }
			set { Alignment = value ? TabAlignment.Top : TabAlignment.Bottom; }
		}

		public new VisualAppearance Appearance
		{
			get { return appearance; }
			set
			{
				appearance = value;
				base.Appearance = (value == VisualAppearance.MultiBox) ? TabAppearance.Buttons : TabAppearance.Normal;
			}
		}

		/// <summary>
		/// The area a page's control is shown in.
		/// </summary>
		public Rectangle PageAreaRect
		{
			get { return DisplayRectangle; }
		}
	}
}
