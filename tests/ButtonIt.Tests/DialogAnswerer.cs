using System;
using System.Windows.Forms;

namespace ButtonIt.Tests {
	/// <summary>
	/// Test helper: presses a button of the next modal window that shows one with the given text.
	/// </summary>
	public class DialogAnswerer {
		private Timer timer = new Timer();
		private string buttonText;

		private DialogAnswerer(string buttonText) {
			this.buttonText = buttonText;
			timer.Interval = 100;
			timer.Tick += new EventHandler(timer_Tick);
			timer.Start();
		}

		public static void Answer(string buttonText) {
			new DialogAnswerer(buttonText);
		}

		private void timer_Tick(object sender, EventArgs e) {
			foreach (Form form in Application.OpenForms) {
				Control button = Find(form);
				if (button != null && form.Modal) {
					timer.Stop();
					((IButtonControl) button).PerformClick();
					return;
				}
			}
		}

		private Control Find(Control parent) {
			foreach (Control c in parent.Controls) {
				if (c is IButtonControl && c.Text.Replace("&", "") == buttonText) {
					return c;
				}
				Control found = Find(c);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}
}
