using System;

namespace DalvaLor.Misc.Utilities
{
	/// <summary>
	/// Reports an error to the user through the ExceptionReport dialog.
	/// </summary>
	public class Except
	{
		private Except() { }

		public static void Report(Exception ex)
		{
			Report(ex, "An error has occurred:");
		}

		/// <summary>
		/// Shows the message with the exception's own message, and its full details behind the
		/// Details button.
		/// </summary>
		public static void Report(Exception ex, string message)
		{
			using (ExceptionReport report = new ExceptionReport(message + "\n" + ex.Message, ex.ToString()))
			{
				report.ShowDialog();
			}
		}
	}
}
