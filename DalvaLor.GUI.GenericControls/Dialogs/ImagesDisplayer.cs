/*
 * A dialog that lists named images above OK and Cancel buttons and reports which one the user
 * picked. Callers set Title, fill the list with AddItem, show the form, and then read
 * TokenOfSelected to get back the token stored with the chosen image.
 */
namespace DalvaLor.GUI.GenericControls.Dialogs
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using DalvaLor.GUI.GenericControls.Controls;

	/// <summary>
	/// Lists images by name and gives back the token of the one the user picked.
	/// </summary>
	public class ImagesDisplayer : System.Windows.Forms.Form
	{
		private DalvaLor.GUI.GenericControls.Controls.ListOfImages listOfImages1;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;
		private System.ComponentModel.Container components = null;

		public ImagesDisplayer()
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
			this.listOfImages1 = new DalvaLor.GUI.GenericControls.Controls.ListOfImages();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// listOfImages1
			// 
			this.listOfImages1.AllowDelete = false;
			this.listOfImages1.AllowRename = false;
			this.listOfImages1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.listOfImages1.Location = new System.Drawing.Point(8, 8);
			this.listOfImages1.Name = "listOfImages1";
			this.listOfImages1.Size = new System.Drawing.Size(376, 344);
			this.listOfImages1.TabIndex = 0;
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(224, 360);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(160, 32);
			this.okCancel1.TabIndex = 1;
			// 
			// ImagesDisplayer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 397);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.okCancel1,
																		  this.listOfImages1});
			this.Name = "ImagesDisplayer";
			this.Text = "ImagesDisplayer";
			this.ResumeLayout(false);

		}
		#endregion

		public string Title
		{
			set
			{
				Text = value;
			}
		}

		/// <summary>
		/// Hands the entry straight to the list. The token is kept with the item and comes back
		/// through TokenOfSelected when that item is selected.
		/// </summary>
		public void AddItem(string name, Bitmap image, object token)
		{
			listOfImages1.AddItem(name, image, token);
		}

		/// <summary>
		/// The token of the selected image, or null when none is selected.
		/// </summary>
		public object TokenOfSelected
		{
			get
			{
				ListOfImages.Item item = listOfImages1.SelectedItem;
				// Reads the list's current selection whenever it is asked, whichever button closed
				// the dialog.
				return item == null ? null : item.Token;
			}
		}
	}
}
