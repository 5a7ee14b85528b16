/*
 * Shows a modal form in which the user picks one object from a collection through a drop-down list
 * that is widened to fit the longest entry. The static ChooseFrom method fills a new dialog, sets
 * its title, message and initial selection, then shows it until a non-null choice is made or the
 * user cancels. The combo box's change events keep the shared selectedItem field current, and
 * ChooseFrom reads it through Selected after each close.
 */
using DalvaLor.GUI.GenericControls.Controls;
using DalvaLor.GUI.LayoutManager;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Dialogs
{
	/// <summary>
	/// Summary description for ChooserDialog.
	/// </summary>
	public class ChooserDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ComboBox comboBox;
		private OkCancel okCancel2;
		private object selectedItem;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ChooserDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public static object ChooseFrom(ICollection col, string title, string message)
		{
			return ChooseFrom(col, title, message, null);
		}

		public static object ChooseFrom(ICollection col, string title, string message, object initial)
		{
			// An empty collection throws, and a collection with exactly one item returns that item
			// without ever showing the dialog.
			if (col.Count == 0)
			{
				throw new ApplicationException("Nothing to choose!");
			}
			else if (col.Count == 1)
			{
				foreach (object o in col)
				{
					return o;
				}
			}

			ChooserDialog cd = new ChooserDialog();
			cd.Title = title;
			cd.Message = message;

			using (Graphics g = cd.CreateGraphics())
			{
				// The width starts at a 200-pixel floor and grows to the widest measured entry;
				// for example, entries measuring 150 and 260 give a form 260 + 20 = 280 pixels
				// wide.
				float max = 200;

				foreach (object o in col)
				{
					cd.Items.Add(o);
					string s = o.ToString();
					SizeF len = g.MeasureString(s, cd.Font);
					if (len.Width > max)
					{
						max = len.Width;
					}
				}

				cd.Width = (int)max + 20;
			}

			cd.DropDownStyle = ComboBoxStyle.DropDownList;

			if (initial == null)
			{
				cd.comboBox.SelectedIndex = -1;
			}
			else
			{
				cd.comboBox.SelectedItem = initial;
			}

			object ret = null;

			// The dialog is shown again each time it closes with no choice recorded; only a Cancel
			// result ends the loop and returns null.
			while (ret == null)
			{
				if (cd.ShowDialog() == DialogResult.Cancel)
				{
					return null;
				}

				ret = cd.Selected;
			}

			return ret;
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label = new System.Windows.Forms.Label();
			this.comboBox = new System.Windows.Forms.ComboBox();
			this.okCancel2 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.label.Location = new System.Drawing.Point(0, 0);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(188, 40);
			this.label.TabIndex = 0;
			this.label.Text = "Choose Item:";
			// 
			// comboBox
			// 
			this.comboBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox.Location = new System.Drawing.Point(0, 48);
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(188, 21);
			this.comboBox.TabIndex = 1;
			this.comboBox.TextChanged += new System.EventHandler(this.comboBox_TextChanged);
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// okCancel2
			// 
			this.okCancel2.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.okCancel2.BackColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
			this.okCancel2.HasCancel = true;
			this.okCancel2.Location = new System.Drawing.Point(64, 80);
			this.okCancel2.Name = "okCancel2";
			this.okCancel2.Size = new System.Drawing.Size(120, 24);
			this.okCancel2.TabIndex = 2;
			// 
			// ChooserDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(192, 109);
			this.Controls.Add(this.okCancel2);
			this.Controls.Add(this.comboBox);
			this.Controls.Add(this.label);
			this.Name = "ChooserDialog";
			this.Text = "Choose Item";
			this.Load += new System.EventHandler(this.ChooserDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void ChooserDialog_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
		}

		/// <summary>
		/// When no list entry is selected, the combo box text is recorded instead, so Selected can
		/// hold a string rather than an item of the collection.
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			selectedItem = comboBox.SelectedItem == null ? comboBox.Text : comboBox.SelectedItem;
		}

		private void comboBox_TextChanged(object sender, System.EventArgs e)
		{
			// The text of a chosen entry keeps the entry itself, whichever event comes last.
			selectedItem = comboBox.SelectedItem == null ? comboBox.Text : comboBox.SelectedItem;
		}

		public string Title
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		public string Message
		{
			get
			{
				return label.Text;
			}
			set
			{
				label.Text = value;
			}
		}

		/// <summary>
		/// Items returns the combo box's own collection, so anything added to it appears directly
		/// in the list.
		/// </summary>
		public ComboBox.ObjectCollection Items
		{
			get
			{
				return comboBox.Items;
			}
		}

		public object Selected
		{
			get
			{
				return selectedItem;
			}
			set
			{
				// The value is stored here even when the combo box holds no matching item.
				selectedItem = value;
				comboBox.SelectedItem = value;
			}
		}

		public ComboBoxStyle DropDownStyle
		{
			get
			{
				return comboBox.DropDownStyle;
			}
			set
			{
				comboBox.DropDownStyle = value;
			}
		}
	}
}
