/*
 * Test form that stretches a single control over a bordered, scrolling panel, with an OK button
 * that closes the window. The Control setter replaces any earlier control. It sizes the new
 * control to the panel and anchors it on all four sides, so it resizes along with the form.
 */
namespace DalvaLor.GUI.GenericControls.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class ControlTest : System.Windows.Forms.Form
	{
		public Control Control
		{
			get
			{
				return control;
			}
			set
			{
				control = value;
				// remove all controls.
				panel.Controls.Clear();

				// add the new control, and make sure it retains its position.
				control.Left = 0;
				control.Top = 0;
				control.Width = panel.Width;
				control.Height = panel.Height;
				// Anchoring on all four sides keeps the control filling the panel when the form is
				// resized.
				control.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;

				panel.Controls.Add(control);
			}
		}
		private Control control = null;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Panel panel;
		private System.ComponentModel.Container components = null;

		public ControlTest()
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
			this.okButton = new System.Windows.Forms.Button();
			this.panel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okButton.Location = new System.Drawing.Point(208, 240);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(72, 24);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// panel
			// 
			this.panel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.panel.AutoScroll = true;
			this.panel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel.Location = new System.Drawing.Point(8, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(280, 232);
			this.panel.TabIndex = 1;
			// 
			// ControlTest
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 273);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel,
																		  this.okButton});
			this.Name = "ControlTest";
			this.Text = "ControlTest";
			this.Load += new System.EventHandler(this.ControlTest_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void okButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void ControlTest_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
		}
	}
}
