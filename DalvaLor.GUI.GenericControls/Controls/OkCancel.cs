/*
 * Shows an OK button and an optional Cancel button side by side in a HorizontalLayout, anchored to
 * the bottom-right of its parent with a transparent background. A click first raises OkPressed or
 * CancelPressed. If a handler throws PreventCloseException, the form stays open. Otherwise the
 * hosting form gets the matching DialogResult and is closed. On Load the buttons become the form's
 * AcceptButton and CancelButton. Setting HasCancel calls GenerateControls again to rebuild the
 * buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Controls
{
	[DefaultEvent("OkPressed")]
	public class OkCancel : System.Windows.Forms.UserControl
	{
		private DalvaLor.GUI.GenericControls.Controls.ImageButton okButton;
		private DalvaLor.GUI.GenericControls.Controls.ImageButton cancelButton;
		private HorizontalLayout hl;
		private bool hasCancel = true;

		#region Exceptions
		public class PreventCloseException : Exception
		{
			/// <summary>
			/// On OK, a null title shows no message box, so the close is refused silently.
			/// </summary>
			string  msgBoxTitle = "Error!" ;
		

			public string MsgBoxTitle
			{
				get
				{
					return msgBoxTitle;
				}
				set
				{
					msgBoxTitle = value;
				}
			}
	
			public PreventCloseException() :base ("Invalid")
			{
			}

			public PreventCloseException(string s):base (s)
			{
			}

			public PreventCloseException(string s, string msgBoxTitle) :base (s)
			{
				this.msgBoxTitle = msgBoxTitle ;
			}
		}
		#endregion


		#region Events
		public class  OkPressedEventArgs : EventArgs 
		{
			public OkPressedEventArgs () : base ()
			{

			}
		}
	

		public delegate void OkPressedEventHandler(object sender, OkPressedEventArgs e);
		public event OkPressedEventHandler OkPressed;

		protected void OnOkPressed(OkPressedEventArgs e)
		{
			if (OkPressed != null) 
			{ 
				OkPressed(this, e); 
			}
		}

		
		public class  CancelPressedEventArgs : EventArgs 
		{
			public CancelPressedEventArgs () : base ()
			{

			}
		}
	

		public delegate void CancelPressedEventHandler(object sender, CancelPressedEventArgs e);
		public event CancelPressedEventHandler CancelPressed;

		protected void OnCancelPressed(CancelPressedEventArgs e)
		{
			if (CancelPressed != null) 
			{ 
				CancelPressed(this, e); 
			}
		}
		#endregion

	
		public ImageButton OkButton
		{
			get
			{
				return okButton;
			}
		}

		public ImageButton CancelButton
		{
			get
			{
				return cancelButton;
			}
		}

		public bool HasCancel
		{
			get
			{
				return hasCancel;
			}
			set
			{
				hasCancel = value ;
				// OkCancel_Load assigns the form's AcceptButton and CancelButton only once, so
				// they keep the buttons that existed at Load time.
				GenerateControls();
			}
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OkCancel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// hl must exist before GenerateControls, which uses it right away.
			hl = new HorizontalLayout ();

			GenerateControls();
			Controls.Add (hl);

			this.Anchor = AnchorStyles.Bottom | AnchorStyles.Right ; 

			// SupportsTransparentBackColor must be set before BackColor gets an alpha of zero, or
			// WinForms rejects the transparent colour.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true); 
			this.BackColor = Color.FromArgb(0, Color.Transparent); 
		}


		public void GenerateControls()
		{
			
			hl.Clear();

				// Each call creates new button objects, so references taken earlier from OkButton
				// or CancelButton no longer match the buttons shown.
				okButton = new ImageButton();
				okButton.Text = "OK";
				okButton.AutoSize = true;
				okButton.Name = "okButton";
				okButton.Click += new System.EventHandler(okButton_Click);
			
				hl.Add(okButton);

			// When hasCancel is false, cancelButton is null, so the form gets no cancel button.
			cancelButton = null;
			if (hasCancel)
			{
				cancelButton = new ImageButton ();
				cancelButton.Text = "Cancel";
				cancelButton.AutoSize = true;
				cancelButton.Name = "cancelButton";
				cancelButton.Click += new System.EventHandler(cancelButton_Click);
			
				hl.Add(cancelButton);
			}
		
		}
	

		private void okButton_Click(object sender, EventArgs e)
		{

			try
			{
				// Handlers run before the form is touched. A PreventCloseException from a handler
				// skips setting DialogResult and closing.
				OnOkPressed(new OkPressedEventArgs ());

				Form f = this.FindForm();
				f.DialogResult = DialogResult.OK ;
				f.Close ();

			}
			catch (PreventCloseException pce)
			{
				if (pce.MsgBoxTitle != null)
				{
					MessageBox.Show (pce.Message, pce.MsgBoxTitle);
				}
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Unlike OK, a PreventCloseException here is swallowed without showing any message.
			try
			{
				this.OnCancelPressed (new CancelPressedEventArgs());


			Form f = this.FindForm();

			f.DialogResult = DialogResult.Cancel  ;
			f.Close();

			}
			catch (PreventCloseException )
			{
				
			}
		}

	
		#region Component Designer generated code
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
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Name = "OkCancel";
			this.Size = new System.Drawing.Size(120, 32);
			this.Load += new System.EventHandler(this.OkCancel_Load);

		}
		#endregion

		private void OkCancel_Load(object sender, EventArgs e)
		{
			Form f = FindForm ();

			// This makes Enter trigger OK and Escape trigger Cancel.
			f.AcceptButton = okButton;
			f.CancelButton = cancelButton;
			
		}

	}
}
