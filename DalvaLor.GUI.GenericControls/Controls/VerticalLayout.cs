using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Lays out its controls one below the other.
	/// </summary>
	public class VerticalLayout : LayoutControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public VerticalLayout()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public VerticalLayout(bool lastExpandable) : this()
		{
			LastExpandable = lastExpandable;
		}

		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// VerticalLayout
			// 
			this.Name = "VerticalLayout";
			this.Size = new System.Drawing.Size(8, 8);
		}
		#endregion

		protected override void SetLayoutProperties(Control c)
		{
			int vPos = Space;
			if (last != null)
			{
				vPos = last.Bottom + Space;
			}
			c.Location = new Point(0, vPos);
			this.Height = (c.Bottom + Space);
			this.Width = Math.Max(c.Right, this.Width);
			if (LastExpandable)
			{
				c.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			}
		}
	}
}
