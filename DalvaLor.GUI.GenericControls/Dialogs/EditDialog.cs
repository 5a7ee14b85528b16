namespace DalvaLor.GUI.GenericControls.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DalvaLor.GUI.GenericControls.Controls;
	using DalvaLor.GUI.GenericControls.Interfaces;

	/// <summary>
	/// Shows the edit control of an IDialogEditable with OK and Cancel; OK writes the edits back
	/// through UpdateTarget.
	/// </summary>
	public class EditDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel editPanel;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private System.ComponentModel.Container components = null;
		private IDialogEditable editable;
		private bool okayPressed = false;

		public EditDialog(IDialogEditable editable)
		{
			InitializeComponent();
			this.editable = editable;
			Text = editable.DialogTitle;
			Control editControl = editable.GetEditControl();
			editPanel.Controls.Add(editControl);
			ClientSize = new Size(Math.Max(editControl.Width, okCancel1.Width) + 16, editControl.Height + okCancel1.Height + 24);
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
			this.editPanel = new System.Windows.Forms.Panel();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// editPanel
			// 
			this.editPanel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.editPanel.Location = new System.Drawing.Point(8, 8);
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new System.Drawing.Size(272, 56);
			this.editPanel.TabIndex = 0;
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(120, 72);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(160, 32);
			this.okCancel1.TabIndex = 1;
			this.okCancel1.OkPressed += new DalvaLor.GUI.GenericControls.Controls.OkCancel.OkPressedEventHandler(this.okCancel1_OkPressed);
			// 
			// EditDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(288, 109);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.editPanel});
			this.Name = "EditDialog";
			this.Text = "EditDialog";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// True once OK has been pressed and the edits were written back.
		/// </summary>
		public bool OkayPressed
		{
			get
			{
				return okayPressed;
			}
		}

		/// <summary>
		/// Throws a PreventCloseException, which keeps the dialog open, when the text cannot be
		/// stored in an Oracle text column: a single quote, or more than 4000 characters.
		/// </summary>
		public static void CheckOracleCompatible(string text, string fieldName)
		{
			if (text.IndexOf('\'') >= 0 || text.Length > 4000)
			{
				throw new OkCancel.PreventCloseException(fieldName + " may not contain a ' character or be longer than 4000 characters.", "Invalid " + fieldName);
			}
		}

		private void okCancel1_OkPressed(object sender, OkCancel.OkPressedEventArgs e)
		{
			editable.UpdateTarget();
			okayPressed = true;
		}
	}
}
