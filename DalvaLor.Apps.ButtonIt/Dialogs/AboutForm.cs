/*
 * Shows a fixed-size About dialog with the program's name and the running assembly's version under
 * it, and an OK button with no Cancel. The version is read at construction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Controls;

namespace DalvaLor.Apps.ButtonIt.Dialogs
{
	/// <summary>
	/// Help > About: the program's name and version.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.Label versionLabel;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			InitializeComponent();
			// The version is read from the assembly holding AboutForm, so it changes with each
			// build of that assembly and not with anything in this form.
			versionLabel.Text = "Version " + typeof(AboutForm).Assembly.GetName().Version;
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
			this.nameLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// nameLabel
			// 
			this.nameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold);
			this.nameLabel.Location = new System.Drawing.Point(8, 8);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(272, 28);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "Button It!";
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(8, 40);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(272, 20);
			this.versionLabel.TabIndex = 1;
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.HasCancel = false;
			this.okCancel1.Location = new System.Drawing.Point(200, 68);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(80, 32);
			this.okCancel1.TabIndex = 2;
			// 
			// AboutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 105);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.versionLabel,
																		  this.nameLabel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.Text = "About Button It!";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
