using System.Windows.Forms;

namespace DalvaLor.GUI.GenericControls.Dialogs
{
	/// <summary>
	/// Asks the user a yes/no question.
	/// </summary>
	public class ConfirmDialog
	{
		private ConfirmDialog()
		{
		}

		/// <summary>
		/// True when the user answers Yes. The token names the question.
		/// </summary>
		public static bool Show(string message, string token)
		{
			return MessageBox.Show(message, "Please Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}
	}
}
