/*
 * A form that hosts a ColourPicker above an OkCancel control and passes its Colour and
 * AllowTransparent properties straight through to the picker. When the picker raises
 * ColourChanged, the form raises its own ColourChanged with itself as sender, so listeners see the
 * dialog rather than the inner picker.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DalvaLor.GUI.GenericControls;
using DalvaLor.GUI.GenericControls.Controls;

namespace DalvaLor.GUI.ColourControls
{
	/// <summary>
	/// Summary description for ColourCircleDialog.
	/// </summary>
	public class ColourCircleDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the ColourChanged subscribers; the add and remove accessors are marked
		/// Synchronized, so each locks on the instance while changing this list.
		/// </summary>
		private System.EventHandler colorChangedDelegate;

		private OkCancel okCancel1;
		private ColourPicker colourPicker;
		private System.ComponentModel.Container components = null;

		public ColourCircleDialog()
		{
			InitializeComponent();
		}

		public Color Colour
		{
			get { return colourPicker.Colour; }
			set { colourPicker.Colour = value; }
		}

		public bool AllowTransparent
		{
			get { return colourPicker.AllowTransparent; }
			set { colourPicker.AllowTransparent = value; }
		}

		public event EventHandler ColourChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{ 
				colorChangedDelegate += value; 
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{ 
				colorChangedDelegate -= value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if( components != null )
					components.Dispose();
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.okCancel1 = new DalvaLor.GUI.GenericControls.Controls.OkCancel();
			this.colourPicker = new DalvaLor.GUI.ColourControls.ColourPicker();
			this.SuspendLayout();
			// 
			// okCancel1
			// 
			this.okCancel1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.okCancel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.okCancel1.HasCancel = true;
			this.okCancel1.Location = new System.Drawing.Point(168, 428);
			this.okCancel1.Name = "okCancel1";
			this.okCancel1.Size = new System.Drawing.Size(120, 32);
			this.okCancel1.TabIndex = 1;
			// 
			// colourPicker
			// 
			this.colourPicker.AllowTransparent = true;
			this.colourPicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.colourPicker.Colour = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.colourPicker.Name = "colourPicker";
			this.colourPicker.Size = new System.Drawing.Size(288, 424);
			this.colourPicker.TabIndex = 2;
			this.colourPicker.ColourChanged += new System.EventHandler(this.colourPicker_ColourChanged);
			// 
			// ColourCircleDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 461);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.colourPicker,
																		  this.okCancel1});
			this.Name = "ColourCircleDialog";
			this.Text = "Colour Picker";
			this.Load += new System.EventHandler(this.ColourCircleDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Member Functions
		private void ColourCircleDialog_Load(object sender, System.EventArgs e)
		{
			ApplicationSettings.SetIcon(this);
		}

		/// <summary>
		/// Does nothing when no handler is subscribed.
		/// </summary>
		private void OnColourChanged(EventArgs e)
		{
			if (colorChangedDelegate != null)
				colorChangedDelegate(this, e);
		}

		/// <summary>
		/// Passes EventArgs.Empty on, so any data carried by the picker's arguments is dropped.
		/// </summary>
		private void colourPicker_ColourChanged(object sender, System.EventArgs e)
		{
			this.OnColourChanged(EventArgs.Empty);
		}
		#endregion
	}
}
