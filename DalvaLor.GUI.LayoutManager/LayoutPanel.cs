using System;
using System.Windows.Forms;

namespace DalvaLor.GUI.LayoutManager
{
	/// <summary>
	/// A layout that places each control handed to it.
	/// </summary>
	public interface ILayout
	{
		void Add(Control c);
	}

	/// <summary>
	/// A panel whose child controls are laid out by the given layout: controls added to it are
	/// handed to the layout, and the panel keeps the layout's size.
	/// </summary>
	public class LayoutPanel : Panel
	{
		private ILayout layout;
		private Control layoutControl;

		public LayoutPanel(ILayout layout)
		{
			this.layout = layout;
			layoutControl = (Control) layout;
			layoutControl.SizeChanged += new EventHandler(layoutControl_SizeChanged);
			base.Controls.Add(layoutControl);
			Size = layoutControl.Size;
		}

		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new LayoutControlCollection(this);
		}

		private void layoutControl_SizeChanged(object sender, EventArgs e)
		{
			Size = layoutControl.Size;
		}

		private class LayoutControlCollection : Control.ControlCollection
		{
			public LayoutControlCollection(LayoutPanel panel) : base(panel)
			{
			}

			public override void Add(Control value)
			{
				LayoutPanel panel = (LayoutPanel) Owner;
				if (panel.layout == null || value == panel.layoutControl)
				{
					base.Add(value);
				}
				else
				{
					panel.layout.Add(value);
				}
			}
		}
	}
}
