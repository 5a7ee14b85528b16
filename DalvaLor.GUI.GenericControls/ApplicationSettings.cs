/*
 * Keeps one shared icon in a static field. SetIcon copies it onto a given form and leaves the form
 * unchanged while no icon is set.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DalvaLor.GUI.GenericControls
{
	public class ApplicationSettings
	{
		public ApplicationSettings()
		{
		}

		static private Icon icon;
		static public Icon Icon {
			get { return icon;}
			set { icon = value;}
		}

		static public void SetIcon (Form form) {
			if (icon != null) {
				form.Icon = icon;
			}
		}
	}
}
