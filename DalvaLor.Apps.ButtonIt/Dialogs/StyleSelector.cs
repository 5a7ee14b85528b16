/*
 * Dialog for choosing a style, listing one sample image per style found in the running assembly.
 * ReloadImages collects instances of each concrete IStyle type, either from the type's
 * GenerateStyles method or from its parameterless constructor, and rebuilds the image list from
 * them. It runs on Load and again whenever the retain checkbox changes. When Template is set and
 * the checkbox is checked, the template's public properties are passed on to each new style before
 * its sample is drawn. Selected returns the chosen style, falling back to the first item.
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
using DalvaLor.Apps.ButtonIt.Styles;

namespace DalvaLor.Apps.ButtonIt.Dialogs
{
	/// <summary>
	/// Summary description for StyleSelector.
	/// </summary>
	public class StyleSelector : System.Windows.Forms.Form
	{
		/// <summary>
		/// Style whose settings are carried over to the listed styles; when it is null, each style
		/// keeps its own defaults.
		/// </summary>
		private DalvaLor.Apps.ButtonIt.Styles.IStyle template;
		private DalvaLor.GUI.GenericControls.Controls.ListOfImages listOfImages;
		private System.Windows.Forms.CheckBox retainSettingsCheckBox;
		private DalvaLor.GUI.GenericControls.Controls.OkCancel okCancel1;

		public DalvaLor.Apps.ButtonIt.Styles.IStyle Template
		{
			get {return template;}
			set {template = value;}
		}

		private System.ComponentModel.Container components = null;

		public StyleSelector()
		{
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StyleSelector));
			this.listOfImages = new DalvaLor.GUI.GenericControls.Controls.ListOfImages();
			this.retainSettingsCheckBox = new System.Windows.Forms.CheckBox();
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
			this.listOfImages.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listOfImages.Size = new System.Drawing.Size(356, 464);
			this.listOfImages.Sorted = true;
			this.listOfImages.TabIndex = 2;
			this.listOfImages.VariableSize = false;
			this.listOfImages.ItemDoubleClick += new DalvaLor.GUI.GenericControls.Controls.ListOfImages.ItemDoubleClickEventHandler(this.listOfImages_ItemDoubleClick);
			// 
			// retainSettingsCheckBox
			// 
			this.retainSettingsCheckBox.Checked = true;
			this.retainSettingsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.retainSettingsCheckBox.Location = new System.Drawing.Point(8, 480);
			this.retainSettingsCheckBox.Name = "retainSettingsCheckBox";
			this.retainSettingsCheckBox.Size = new System.Drawing.Size(184, 24);
			this.retainSettingsCheckBox.TabIndex = 3;
			this.retainSettingsCheckBox.Text = "Retain Previous Settings";
			this.retainSettingsCheckBox.CheckedChanged += new System.EventHandler(this.retainSettingsCheckBox_CheckedChanged);
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(232, 480);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(136, 32);
			this.okCancel1.TabIndex = 4;
			// 
			// StyleSelector
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 509);
			this.Controls.Add(this.okCancel1);
			this.Controls.Add(this.retainSettingsCheckBox);
			this.Controls.Add(this.listOfImages);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "StyleSelector";
			this.Text = "Choose Class";
			this.Load += new System.EventHandler(this.StyleSelector_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void StyleSelector_Load(object sender, System.EventArgs e)
		{
			ReloadImages();
		}

		private void ReloadImages()
		{
			Type istyletype = typeof(DalvaLor.Apps.ButtonIt.Styles.IStyle);

			ArrayList styles = new ArrayList();
			foreach(Type type in Assembly.GetExecutingAssembly().GetTypes())
			{
				if (istyletype.IsAssignableFrom(type) && !type.IsAbstract)
				{
					// if class has GenerateStyles method use it to make instances
					MethodInfo gen = type.GetMethod("GenerateStyles", new Type[]{});
                    
					// GenerateStyles is invoked with no target, so it is called as a static
					// method, and its array can supply several styles for one type.
					if (gen != null)
					{
						DalvaLor.Apps.ButtonIt.Styles.IStyle[] newStyles =
							gen.Invoke(null , new object[0])
							as DalvaLor.Apps.ButtonIt.Styles.IStyle[];
						foreach(DalvaLor.Apps.ButtonIt.Styles.IStyle style in newStyles)
							styles.Add(style);
					}
						// else make a new default instance
					else 
						styles.Add(type.GetConstructor(new Type[0]).Invoke(new object[0]));
				}
			}

            
			// Every reload creates fresh style instances, so any changes made to the earlier ones
			// do not carry over to the new list.
			listOfImages.Clear();
            
			foreach(DalvaLor.Apps.ButtonIt.Styles.IStyle style in styles)
			{
				// should selector retain options from template style?
				if (template!= null && retainSettingsCheckBox.Checked)
				{
					DalvaLor.Misc.Utilities.ObjUtils.CopyPublicProperties
						(template,style);
				}

                listOfImages.AddItem(style.ToString(), 
                    style.MakeSampleImage(false, Color.Transparent),
					style);
			}
		}
	

		private void listOfImages_ItemDoubleClick(object sender, DalvaLor.GUI.GenericControls.Controls.ListOfImages.ItemDoubleClickEventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void retainSettingsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// The index is saved before the reload clears the list, then restored so that the same
			// position stays selected after the rebuild.
			int i = listOfImages.SelectedIndex;
			ReloadImages();
			if (i>=0)
			{
				listOfImages.SelectedIndex = i;
			}
		}

		public DalvaLor.Apps.ButtonIt.Styles.IStyle Selected
		{
			get
			{
				// With nothing selected, for example right after the dialog opens, the first list
				// item's style is returned, or null if the list is empty.
				if (listOfImages.SelectedItem==null )
				{
					if (listOfImages.Items.Count==0)
					{
						return null;
					}else
					{
						return (listOfImages.Items[0] as 
							DalvaLor.GUI.GenericControls.Controls.ListOfImages.Item).Token
							as DalvaLor.Apps.ButtonIt.Styles.IStyle;
					}

				}else
				{
					return listOfImages.SelectedItem.Token as 
						DalvaLor.Apps.ButtonIt.Styles.IStyle;
				}
			}
		}

        
	}
}
