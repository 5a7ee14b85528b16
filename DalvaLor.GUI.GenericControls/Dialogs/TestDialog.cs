/*
 * Form that shows a single PeriodsOfWeekSelector, anchored on all sides so it grows and shrinks
 * with the window. The application icon is set when the form loads.
 */
namespace DalvaLor.GUI.GenericControls.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DalvaLor.GUI.GenericControls.Controls;

	public class TestDialog : System.Windows.Forms.Form
	{
		private DalvaLor.GUI.GenericControls.Controls.PeriodsOfWeekSelector periodsOfWeekSelector1;
		private System.ComponentModel.Container components = null;

		public TestDialog()
		{
			InitializeComponent();
		}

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


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.periodsOfWeekSelector1 = new DalvaLor.GUI.GenericControls.Controls.PeriodsOfWeekSelector();
			this.SuspendLayout();
			// 
			// periodsOfWeekSelector1
			// 
			this.periodsOfWeekSelector1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.periodsOfWeekSelector1.Location = new System.Drawing.Point(8, 8);
			this.periodsOfWeekSelector1.Name = "periodsOfWeekSelector1";
			this.periodsOfWeekSelector1.Size = new System.Drawing.Size(508, 308);
			this.periodsOfWeekSelector1.TabIndex = 0;
			// 
			// TestDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(520, 325);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.periodsOfWeekSelector1});
			this.Name = "TestDialog";
			this.Text = "TestDialog";
			this.Load += new System.EventHandler(this.TestDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void TestDialog_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
		}

	}
}
