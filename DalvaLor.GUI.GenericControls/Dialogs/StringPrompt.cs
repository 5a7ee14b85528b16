/*
 * Modal prompt for one line of text, with a caption, a descriptive label and an OK/Cancel bar.
 * Show fills in the initial text, caption and label, shows the form as a dialog and returns null
 * when the result is Cancel. For any other result it returns the text box contents. Entered,
 * Caption and Label read and write the text box, the form title and the label directly.
 */
namespace DalvaLor.GUI.GenericControls.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DalvaLor.GUI.GenericControls.Controls;

	/// <summary>
	/// Summary description for StringPrompt.
	/// </summary>
	public class StringPrompt : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label textLabel;
		private System.Windows.Forms.TextBox valueTextBox;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private System.ComponentModel.Container components = null;

		public StringPrompt()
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
			this.textLabel = new System.Windows.Forms.Label();
			this.valueTextBox = new System.Windows.Forms.TextBox();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// textLabel
			// 
			this.textLabel.Location = new System.Drawing.Point(8, 8);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(408, 32);
			this.textLabel.TabIndex = 0;
			// 
			// valueTextBox
			// 
			this.valueTextBox.Location = new System.Drawing.Point(8, 48);
			this.valueTextBox.Name = "valueTextBox";
			this.valueTextBox.Size = new System.Drawing.Size(408, 20);
			this.valueTextBox.TabIndex = 1;
			this.valueTextBox.Text = "";
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(256, 72);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(160, 32);
			this.okCancel1.TabIndex = 2;
			// 
			// StringPrompt
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 101);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.valueTextBox,
																		  this.textLabel});
			this.Name = "StringPrompt";
			this.Text = "StringPrompt";
			this.Load += new System.EventHandler(this.StringPrompt_Load);
			this.ResumeLayout(false);

		}
		#endregion

		public string Entered
		{
			get
			{
				return this.valueTextBox.Text;
			}
			set
			{
				this.valueTextBox.Text = value;
			}
		}

		public string Caption
		{
			get
			{
				return this.Text;
			}
			set
			{
				this.Text = value;
			}
		}

		public string Label
		{
			get
			{
				return this.textLabel.Text;
			}
			set
			{
				this.textLabel.Text = value;
			}
		}

		/// <summary>
		/// A null return means cancel; an empty string means the user confirmed an empty field.
		/// </summary>
		public static string Show(string initialText, string caption, string label)
		{
			StringPrompt sp = new StringPrompt();
			sp.Entered = initialText;
			sp.Caption = caption;
			sp.Label = label;
			if (DialogResult.Cancel == sp.ShowDialog())
			{
				return null;
			}
			else
			{
				return sp.Entered;
			}

		}

		private void StringPrompt_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
		}
	}
}
