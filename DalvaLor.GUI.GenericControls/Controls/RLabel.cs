using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// A label whose text is right-aligned.
	/// </summary>
	public class RLabel : System.Windows.Forms.Label
	{
		private System.ComponentModel.Container components = null;

		public RLabel()
		{

			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// Only managed resources are released here; base.Dispose still runs on every
					// path.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams p = base.CreateParams;
				const int SS_RIGHT             =       0x00000002;
				// OR keeps the base styles while adding the Win32 static-control right-align bit,
				// which is read when the window handle is created.
				p.Style |= SS_RIGHT;
				return p;
			}
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RLabel
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  });
			this.Name = "RLabel";
			this.Size = new System.Drawing.Size(128, 24);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
