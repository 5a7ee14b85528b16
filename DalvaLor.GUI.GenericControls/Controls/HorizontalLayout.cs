using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	public class HorizontalLayout : LayoutControl 
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HorizontalLayout()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();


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
		private void InitializeComponent() {
			this.Name = "HorizontalLayout";
			this.Size = new System.Drawing.Size(8, 8);
			}
		#endregion

		/// <summary>
		/// Places each added control one Space to the right of the previous one, then grows the
		/// container to fit.
		/// </summary>
		protected override void SetLayoutProperties(Control c)
		{
			int newX =Space;
			// Example: Space 4 and a previous control ending at 80 puts the new one at x 84.
			if (last != null)  newX = last.Right+Space ;

			c.Location = new Point (newX , 0) ;

			// Width only tracks the newest control, so it assumes controls are added strictly left
			// to right.
			Width = c.Right + Space  ;
			// Height never shrinks; it keeps the tallest control seen so far.
			Height = System.Math.Max (c.Bottom, Height);

			if (LastExpandable)
				c.Anchor = AnchorStyles.Top | AnchorStyles.Left  | AnchorStyles.Right ;
		}
	}
}
