using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Simple class that uses a multi-line textbox to log whatever we output.
	/// Useful in windows apps for debug purposes.
	/// </summary>
	public class Logger : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox textBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private int maxLines = 128;
		public int MaxLines
		{
			get
			{
				return maxLines;
			}
			set
			{
				maxLines = value;
			}
		}

		public override string Text
		{
			get
			{
				return textBox.Text;
			}
		}

		public Logger()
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
		private void InitializeComponent()
		{
			this.textBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox
			// 
			this.textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBox.Location = new System.Drawing.Point(0, 0);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox.Size = new System.Drawing.Size(150, 150);
			this.textBox.TabIndex = 1;
			this.textBox.Text = "";
			// 
			// Logger
			// 
			this.Controls.Add(this.textBox);
			this.Name = "Logger";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A selection in the box suppresses autoscroll, so the user's reading position is kept.
		/// </summary>
		public void Log(string format,  params object[] args) {
			// If nothing is selected, autoscroll.
			bool autoScroll = textBox.SelectedText == "";

			string outputLine = String.Format(format, args);
			// MaxLines
			string[] allText = System.Text.RegularExpressions.Regex.Split(textBox.Text + outputLine + "\r\n", "[\\r\\n]+");
			if (allText.Length > maxLines)
				textBox.Text = String.Join ("\r\n", allText, allText.Length - maxLines, maxLines);
			else
				textBox.Text += outputLine + "\r\n";

			if (autoScroll) {
				// The caret goes to the end with nothing selected, so that ScrollToCaret shows the
				// newest line and the next Log still autoscrolls.
				textBox.Select(textBox.Text.Length, 0);
				textBox.ScrollToCaret();
			}
		}
	}
}
