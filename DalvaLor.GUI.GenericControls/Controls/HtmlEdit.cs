using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Plain multi-line text box that fills the control and resizes with it through its anchors.
	/// </summary>
	public class HtmlEdit : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox textBox;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HtmlEdit()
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

		/// <summary>
		/// Text is forwarded to the inner text box, so the control's own Text is never stored
		/// separately.
		/// </summary>
		public override string Text
		{
			get
			{
				return textBox.Text;
			}
			set
			{
				textBox.Text= value;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.Size = new System.Drawing.Size(424, 264);
			this.textBox.TabIndex = 0;
			this.textBox.Text = "";
			// 
			// HtmlEdit
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.textBox});
			this.Name = "HtmlEdit";
			this.Size = new System.Drawing.Size(424, 264);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
