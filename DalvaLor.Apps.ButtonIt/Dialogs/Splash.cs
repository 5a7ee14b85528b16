/*
 * Defines a fixed splash window: a 400 by 285 client area filled by a background image from the
 * form's resources, centred on screen, with no control box, no maximize button and no child
 * controls.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using DalvaLor.Apps.ButtonIt.StyleProperties;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using DalvaLor.Drawing.ImageUtils;
using DalvaLor.GUI.FontControls;
using DalvaLor.GUI.RadControls;
using DalvaLor.IO.SerializationUtils;
using DalvaLor.IO.IOUtils;
using DalvaLor.Misc.Utilities;
using DalvaLor.Collections;
using DalvaLor.Apps.ButtonIt.Styles;
using DalvaLor.GUI.ScreenCapture;
using DalvaLor.Apps.ButtonIt.Dialogs;
using DalvaLor.GUI.GenericControls.Controls;
namespace DalvaLor.Apps.ButtonIt.Dialogs
{
	/// <summary>
	/// Summary description for Splash.
	/// </summary>
	public class Splash : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Splash()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not on the finalizer path
			// where disposing is false.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Splash));
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(400, 285);
			this.ControlBox = false;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Splash";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		}
		#endregion
	}
}
