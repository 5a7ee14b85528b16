/*
 * Lets the user pick a button shape from every concrete IButtonShape type in the running assembly.
 * ChooseShape builds one instance of each type through its parameterless constructor and asks the
 * caller's IShapeRenderer for a preview image. It queues the name, shape and image in an internal
 * list, and the Load handler moves that list into the image list control when the dialog opens.
 * After the modal dialog closes, ChooseShape returns the selected shape on OK, or the old shape
 * otherwise.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using DalvaLor.GUI.RadControls;
using System.Runtime.CompilerServices;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using System.Configuration.Assemblies;

namespace DalvaLor.Apps.ButtonIt.Dialogs
{
	/// <summary>
	/// This dialog is used to choose a button shape.
	/// </summary>
	public class ShapeSelector : System.Windows.Forms.Form
	{
		private DalvaLor.GUI.GenericControls.Controls.ListOfImages listOfImages;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;

		//interface
		public static IButtonShape ChooseShape(IShapeRenderer renderer, IButtonShape oldShape)
		{
			// This is the fallback result, kept when the dialog is cancelled or closed with
			// nothing selected.
			IButtonShape res = oldShape;
            
			ShapeSelector dlg = new ShapeSelector();

			//generate options
            
			Type ibuttonshape_type = typeof(IButtonShape);
			foreach(Type type in Assembly.GetExecutingAssembly().GetTypes())
			{
				// IsAssignableFrom also matches the interface itself and abstract classes, and the
				// IsAbstract test drops both, since neither can be instantiated.
				if (ibuttonshape_type.IsAssignableFrom(type) && !type.IsAbstract)
				{
					IButtonShape shape = type.GetConstructor(new Type[0]).Invoke(new object[0])
						as IButtonShape;
                    
					// Items must be added before ShowDialog, because they reach the list control
					// only in the Load handler.
					dlg.Add(shape.ToString(),
						shape,
						renderer.RenderShape(shape));
				}
			}

			//do dialog
			DialogResult result = dlg.ShowDialog();
			if (result == DialogResult.OK && dlg.SelectedShape != null)
			{
				// Reading SelectedShape after ShowDialog returns works because a form shown
				// modally is hidden, not disposed, when it closes.
				res = dlg.SelectedShape;
			}

			return res;
		}


		public interface IShapeRenderer
		{
			//no args toString() method will be used for caption 
			System.Drawing.Image RenderShape(IButtonShape shape);
		}

		private class Item
		{
			public string name;
			public IButtonShape shape;
			public Image image;
			public Item(string name, IButtonShape shape,
				Image image)
			{
				this.name = name;
				this.shape = shape;
				this.image = image;
			}
		}

		private ArrayList items = new ArrayList();

		public void Add(string name, IButtonShape shape, Image image)
		{
			items.Add(new Item(name , shape, image));
		}

		public IButtonShape SelectedShape
		{
			get 
			{ 
				if (listOfImages.SelectedItem!=null)
				{
					return listOfImages.SelectedItem.Token as IButtonShape;
				}else
				{
					return null;
				}
			}
		}

		private System.ComponentModel.Container components = null;

        
	 

		public ShapeSelector()
		{
		
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShapeSelector));
			this.listOfImages = new DalvaLor.GUI.GenericControls.Controls.ListOfImages();
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// listOfImages
			// 
			this.listOfImages.AllowDelete = false;
			this.listOfImages.AllowRename = false;
			this.listOfImages.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listOfImages.ItemHeight = 13;
			this.listOfImages.Location = new System.Drawing.Point(8, 8);
			this.listOfImages.Menu = null;
			this.listOfImages.Name = "listOfImages";
			this.listOfImages.SelectedIndex = -1;
			this.listOfImages.SelectedItem = null;
			this.listOfImages.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.listOfImages.Size = new System.Drawing.Size(352, 368);
			this.listOfImages.Sorted = false;
			this.listOfImages.TabIndex = 0;
			this.listOfImages.VariableSize = true;
			this.listOfImages.ItemDoubleClick += new DalvaLor.GUI.GenericControls.Controls.ListOfImages.ItemDoubleClickEventHandler(this.listOfImages_ItemDoubleClick);
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(244, 384);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(120, 32);
			this.okCancel1.TabIndex = 2;
			// 
			// ShapeSelector
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(368, 413);
			this.Controls.Add(this.okCancel1);
			this.Controls.Add(this.listOfImages);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ShapeSelector";
			this.Text = "Select Shape";
			this.Load += new System.EventHandler(this.ShapeSelector_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void ShapeSelector_Load(object sender, System.EventArgs e)
		{
			if (items!=null)
			{
				foreach(Item item in items)
				{
					listOfImages.AddItem(item.name, item.image, item.shape);
				}
			}
		}

		private void listOfImages_ItemDoubleClick(object sender, DalvaLor.GUI.GenericControls.Controls.ListOfImages.ItemDoubleClickEventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			// The clicked item is stored as the selection before closing, so that SelectedShape,
			// read by ChooseShape, returns it.
			listOfImages.SelectedItem=e.Item;
			this.Close();
		}


        

        
	}
}
