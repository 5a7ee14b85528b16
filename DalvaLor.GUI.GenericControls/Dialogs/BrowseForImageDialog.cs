using System;
using System.Threading;
using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Dialogs
{
	/// <summary>
	/// Summary description for BrowseForImageDialog.
	/// </summary>
	public class BrowseForImageDialog
	{
		/// <summary>
		/// Sends keystrokes to the file dialog from a second thread to change its view.
		/// </summary>
		static void SendKeyThreadStart()
		{
			// Waits so the modal dialog is open before the keys arrive.
			Thread.Sleep(100); //make sure the dialog comes first
			SendKeys.SendWait(@"+{TAB 3}{RIGHT 2}{DOWN 2}{ENTER}{TAB 3}");
		}
		
		/// <summary>
		/// True for Windows NT 5 with minor version above 0, that is 5.1 and 5.2, but not 5.0 or
		/// any 6.x.
		/// </summary>
		public static bool IsXP()
		{
			return (System.Environment.OSVersion.Platform == System.PlatformID.Win32NT &&
				System.Environment.OSVersion.Version.Major == 5 &&
				System.Environment.OSVersion.Version.Minor > 0);
		}

		/// <summary>
		/// Returns the chosen file path, or null if the dialog is not confirmed with OK.
		/// </summary>
		public static string ShowDialog(string startDirectory)
		{
			OpenFileDialog d = new OpenFileDialog();
			d.InitialDirectory = startDirectory;
			// Puts the process's current directory back after the dialog closes.
			d.RestoreDirectory = true;
			if (IsXP())
			{
				Thread ft = new Thread(new ThreadStart(SendKeyThreadStart));
				ft.Start();
			}
			if (d.ShowDialog() == DialogResult.OK)
				return d.FileName;
			return null;
		}
	}
}
