using System;
using System.Collections;
using System.Windows.Forms;

namespace ButtonIt.Tests {
	/// <summary>
	/// Test helper: presses, in turn, a button with each given text in the modal windows that
	/// open next.
	/// </summary>
	public class DialogAnswerer {
		private static Queue answers = new Queue();
		private static Timer timer;

		public static void Answer(params string[] buttonTexts) {
			foreach (string text in buttonTexts) {
				answers.Enqueue(text);
			}
			if (timer == null) {
				timer = new Timer();
				timer.Interval = 100;
				timer.Tick += new EventHandler(timer_Tick);
			}
			timer.Start();
		}

		/// <summary>
		/// Drops the answers no window asked for.
		/// </summary>
		public static void Forget() {
			answers.Clear();
		}

		private static void timer_Tick(object sender, EventArgs e) {
			if (answers.Count == 0) {
				timer.Stop();
				return;
			}
			foreach (Form form in Application.OpenForms) {
				Control button = Find(form, (string) answers.Peek());
				if (button != null && form.Modal) {
					answers.Dequeue();
					((IButtonControl) button).PerformClick();
					return;
				}
			}
		}

		private static Control Find(Control parent, string text) {
			foreach (Control c in parent.Controls) {
				if (c is IButtonControl && c.Visible && c.Text.Replace("&", "") == text) {
					return c;
				}
				Control found = Find(c, text);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}
}
