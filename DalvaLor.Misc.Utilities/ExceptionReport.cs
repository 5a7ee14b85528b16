/*
 * Shows a dialog with a message and a read-only, multi-line details box that a button hides or
 * reveals by resizing the form. The constructor fills both texts and starts hidden, and
 * detailsShown records which way the next click switches.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.Misc.Utilities {
	public class ExceptionReport : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox detailsTextBox;
		private System.Windows.Forms.Button detailsButton;
		private System.Windows.Forms.Label text;
		private System.Windows.Forms.Button closeButton;

		private bool detailsShown = false;
		private System.ComponentModel.Container components = null;

		public ExceptionReport(string message, string details)
		{
			InitializeComponent();
			text.Text = message;
			detailsTextBox.Text = details;
			HideDetails();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.detailsTextBox = new System.Windows.Forms.TextBox();
			this.detailsButton = new System.Windows.Forms.Button();
			this.text = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// detailsTextBox
			// 
			this.detailsTextBox.Location = new System.Drawing.Point(0, 96);
			this.detailsTextBox.Multiline = true;
			this.detailsTextBox.Name = "detailsTextBox";
			this.detailsTextBox.ReadOnly = true;
			this.detailsTextBox.Size = new System.Drawing.Size(456, 264);
			this.detailsTextBox.TabIndex = 0;
			this.detailsTextBox.Text = "";
			// 
			// detailsButton
			// 
			this.detailsButton.Location = new System.Drawing.Point(8, 64);
			this.detailsButton.Name = "detailsButton";
			this.detailsButton.Size = new System.Drawing.Size(80, 24);
			this.detailsButton.TabIndex = 1;
			this.detailsButton.Text = "Details >>";
			this.detailsButton.Click += new System.EventHandler(this.detailsButton_Click);
			// 
			// text
			// 
			this.text.Location = new System.Drawing.Point(8, 0);
			this.text.Name = "text";
			this.text.Size = new System.Drawing.Size(448, 56);
			this.text.TabIndex = 2;
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(368, 64);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(80, 24);
			this.closeButton.TabIndex = 3;
			this.closeButton.Text = "Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// ExceptionReport
			// 
			this.AcceptButton = this.closeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 365);
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.text);
			this.Controls.Add(this.detailsButton);
			this.Controls.Add(this.detailsTextBox);
			this.Name = "ExceptionReport";
			this.Text = "An Error Has Occurred";
			this.ResumeLayout(false);
		}

		private void detailsButton_Click(object sender, System.EventArgs e)
		{
			if(detailsShown)
				HideDetails();
			else
				ShowDetails();
		}


		private void ShowDetails()
		{
			// Height minus client height is the border and caption size, so the client area ends 4
			// pixels below the details box; the box's bottom at 360 (96 + 264) gives a client
			// height of 364.
			Height = detailsTextBox.Bottom + Height - ClientRectangle.Height + 4;
			detailsButton.Text = "Details <<";
			detailsShown = true;
		}


		private void HideDetails()
		{
			// The same sum ends the client area 4 pixels under the button's bottom of 88, so the
			// box sits below the visible area.
			Height = detailsButton.Bottom + Height - ClientRectangle.Height + 4;
			detailsButton.Text = "Details >>";
			detailsShown = false;
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
