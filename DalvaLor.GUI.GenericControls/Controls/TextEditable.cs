using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DalvaLor.GUI.GenericControls.Interfaces;

namespace DalvaLor.GUI.GenericControls.Controls
{
	///<summary>
	/// A convenience class for displaying a relationship with a <see cref="Dialogs.EditDialog"/>.
	///</summary>
	public class TextEditable : System.Windows.Forms.UserControl, IDialogEditable, IEditable
	{
		///<summary>
		/// Initialises a new instances of TextEditable.
		///</summary>
		public TextEditable()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private System.Windows.Forms.TextBox textBox1;

		private System.ComponentModel.Container components = null;

		///<summary>
		/// Clean up any resources being used.
		///</summary>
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

		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(248, 20);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "";
			// 
			// TextEditable
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.textBox1});
			this.Name = "TextEditable";
			this.Size = new System.Drawing.Size(248, 24);
			this.ResumeLayout(false);

		}

		///<summary>
		/// Gets or sets the editable text.
		///</summary>
		public override string Text
		{
			get
			{
				return textBox1.Text;
			}
			set
			{
				textBox1.Text = value;
			}
		}

		private IUpdater	updater;
		/// <summary>
		/// Default title until DialogTitle is set.
		/// </summary>
		private string		dialogTitle = "Edit String";

		///<summary>
		/// Gets or sets an updater used on confirm.
		///</summary>
		public IUpdater		Updater
		{
			get
			{
				return updater;
			}
			set
			{
				updater = value;
			}
		}
		///<summary>
		/// An interface for an object that updates the target of this object.
		///</summary>
		public interface IUpdater
		{
			///<summary>
			/// Updates the target object to reflect this value.
			///</summary>
			void Update(string val);
		}

		///<summary>
		/// Gets or sets whether the text box control is multiline. False by default
		///</summary>
		public bool Multiline
		{
			get
			{
				return textBox1.Multiline;
			}
			set
			{
				textBox1.Multiline = value;
			}
		}

		///<summary>
		/// Returns the control used to edit the record within. (ie <c>this</c>).
		///</summary>
		public Control GetEditControl()
		{
			return this;
		}

		///<summary>
		/// Commits the edited text as the value of a text property.
		///</summary>
		public void	UpdateTarget()
		{
			// The text is checked before the updater runs, so text that fails the check never
			// reaches the target.
			Dialogs.EditDialog.CheckOracleCompatible(textBox1.Text, "Name");
		
			// With no updater set, confirming only runs the check and changes nothing else.
			if (updater != null)
				updater.Update(textBox1.Text);
		}

		///<summary>
		/// Gets the confirm ok text to be shown to the user
		///</summary>
		public virtual string ConfirmOkText
		{
			get
			{
				return "Changes will not be committed until you confirm the preceding dialog";
			}
		}

		///<summary>
		/// Gets the confirm cancel text to be displayed to the user
		///</summary>
		public virtual string ConfirmCancelText
		{
			get
			{
				return "Changes will be lost. Are you sure?";
			}
		}


		///<summary>
		/// Gets the token used to bypass cancel warnings
		///</summary>
		public virtual string SuppressConfirmCancelToken
		{
			get
			{
				// These tokens are fixed strings shared by all TextEditable instances; subclasses
				// override them to get their own suppression key.
				return "TextEditableSuppressConfirmCancel";
			}
		}
		///<summary>
		/// Gets the token used to bypass ok warnings
		///</summary>
		public virtual string SuppressConfirmOkToken
		{
			get
			{
				return "TextEditableSuppressConfirmOk";
			}
		}
		///<summary>
		/// Gets the title to use in the dialog created. This default to
		/// "Edit String"
		///</summary>
		public virtual string DialogTitle
		{
			get
			{
				return dialogTitle;
			}
			set
			{
				dialogTitle = value;
			}
		}
	}
	

}
