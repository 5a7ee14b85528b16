/*
 * User control with two label and text box pairs for editing a key and a value. It implements
 * IDialogEditable so a dialog host can embed it, read its confirmation texts, tokens and title,
 * and commit through UpdateTarget. UpdateTarget passes the current key and value text to the
 * IUpdater set through Updater.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Interfaces;

namespace DalvaLor.GUI.GenericControls.Controls
{
	/// <summary>
	/// Summary description for DictionaryEntryEditable.
	/// </summary>
	public class DictionaryEntryEditable : System.Windows.Forms.UserControl, IDialogEditable
	{
		/// <summary>
		/// This field is optional. While it is null, UpdateTarget does nothing.
		/// </summary>
		IUpdater updater;
		private System.Windows.Forms.Label keyLabel;
		private System.Windows.Forms.TextBox keyTextBox;
		private System.Windows.Forms.TextBox valTextBox;
		private System.Windows.Forms.Label valLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DictionaryEntryEditable()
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
				if (components != null) 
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
		///</summary>
		private void InitializeComponent()
		{
			this.keyTextBox = new System.Windows.Forms.TextBox();
			this.keyLabel = new System.Windows.Forms.Label();
			this.valLabel = new System.Windows.Forms.Label();
			this.valTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// keyTextBox
			// 
			this.keyTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.keyTextBox.Location = new System.Drawing.Point(104, 0);
			this.keyTextBox.Name = "keyTextBox";
			this.keyTextBox.Size = new System.Drawing.Size(288, 20);
			this.keyTextBox.TabIndex = 0;
			this.keyTextBox.Text = "";
			// 
			// keyLabel
			// 
			this.keyLabel.Location = new System.Drawing.Point(8, 0);
			this.keyLabel.Name = "keyLabel";
			this.keyLabel.Size = new System.Drawing.Size(96, 16);
			this.keyLabel.TabIndex = 1;
			this.keyLabel.Text = "Key:";
			this.keyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// valLabel
			// 
			this.valLabel.Location = new System.Drawing.Point(8, 24);
			this.valLabel.Name = "valLabel";
			this.valLabel.Size = new System.Drawing.Size(96, 16);
			this.valLabel.TabIndex = 2;
			this.valLabel.Text = "Value:";
			this.valLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// valTextBox
			// 
			this.valTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.valTextBox.Location = new System.Drawing.Point(104, 24);
			this.valTextBox.Name = "valTextBox";
			this.valTextBox.Size = new System.Drawing.Size(288, 20);
			this.valTextBox.TabIndex = 1;
			this.valTextBox.Text = "";
			// 
			// DictionaryEntryEditable
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.valLabel,
																		  this.keyLabel,
																		  this.keyTextBox,
																		  this.valTextBox});

			this.Name = "DictionaryEntryEditable";
			this.Size = new System.Drawing.Size(392, 48);
			this.ResumeLayout(false);

		}
		#endregion

		#region IDialogEditable Members

		public IUpdater Updater
		{
			get { return updater; }
			set { updater = value; }
		}

		/// <summary>
		/// Changes the caption beside the key box, not the key itself.
		/// </summary>
		public string KeyLabel
		{
			get { return keyLabel.Text; }
			set { keyLabel.Text = value; }
		}

		public string ValLabel
		{
			get { return valLabel.Text; }
			set { valLabel.Text = value; }
		}

		/// <summary>
		/// Reads and writes the text box directly, so no separate copy of the key is kept.
		/// </summary>
		public string Key
		{
			get { return keyTextBox.Text; }
			set { keyTextBox.Text = value; }
		}

		public string Val
		{
			get { return valTextBox.Text; }
			set { valTextBox.Text = value; }
		}

		/// <summary>
		/// The control is its own edit surface, so the host places this instance in its dialog.
		/// </summary>
		public Control GetEditControl()
		{
			return this;
		}

		public void UpdateTarget()
		{
			// The texts are passed exactly as typed, with no trimming or validation.
			if (updater != null)
				updater.Update(keyTextBox.Text, valTextBox.Text);

		}

		/// <summary>
		/// This property is virtual, so a subclass can supply its own message. The same holds for
		/// the other texts and tokens below.
		/// </summary>
		public virtual string ConfirmOkText
		{
			get { return "Changes will not be committed until you confirm the preceding dialog"; }
		}

		public virtual string ConfirmCancelText
		{
			get { return "Changes will be lost. Are you sure?"; }
		}

		/// <summary>
		/// A fixed string handed to the dialog host. A subclass can override it to get a token of
		/// its own.
		/// </summary>
		public virtual string SuppressConfirmCancelToken
		{
			get { return "DictionaryEntryEditableSuppressConfirmCancel"; }
		}

		public virtual string SuppressConfirmOkToken
		{
			get { return "DictionaryEntryEditableSuppressConfirmOk"; }
		}

		public virtual string DialogTitle
		{
			get { return "Edit String"; }
		}

		#endregion

		/// <summary>
		/// Receives the committed key and value. Only UpdateTarget calls it.
		/// </summary>
		public interface IUpdater
		{
			void Update(string key, string val);
		}
	}
}
