using System;
using System.Windows.Forms;
using System.Threading;

namespace DalvaLor.GUI.Splash
{
	/// <summary>
	/// Runs the splash form as the application's main form, then swaps in the real main form when
	/// it closes; the timer steps a small state machine that can fade the splash in and out.
	/// </summary>
	public class SplashFadeAppContext : ApplicationContext
	{
		private enum FormStatus { Open = 1, Opening = 2, Closing = 4, Closed = 8};
		private FormStatus formStatus = FormStatus.Open;
		// Form references
		private Form mainForm = null;
		private Form splashForm = null;
		private System.Windows.Forms.Timer splashTimer = new System.Windows.Forms.Timer();

		//These are time dependants in milliseconds
		private int showSplashInterval = 2000;
		private int fadeInterval = 50;
		private bool doFadeClose = false;

		public SplashFadeAppContext(Form mainForm, Form splashForm) :
			base(splashForm)
		{
			// Save the references to the forms
			this.mainForm = mainForm;
			this.splashForm = splashForm;

			// Prepare the timer to display the forms...
			splashTimer.Tick += new EventHandler(SplashTimeUp);
			// The first tick comes after one fade step, so a fade-in starts at once; the Open
			// state later raises the interval to the show time.
			splashTimer.Interval = fadeInterval;
			splashTimer.Enabled = true;
		}

		// The show time for the splash form is up
		private void SplashTimeUp(object sender, EventArgs e)
		{
			if (formStatus == FormStatus.Opening)
			{
				// Steps of 0.05 every 50 ms take about one second to go from 0 to full opacity.
				if (MainForm.Opacity < 1.0)
					MainForm.Opacity += 0.05;
				else
					formStatus = FormStatus.Open;
			}
			else if (formStatus == FormStatus.Closing)
			{
				// Stops fading at 0.1 rather than 0, so the form is closed while still faintly
				// visible.
				if (MainForm.Opacity > 0.1)
				{
					MainForm.Opacity -= 0.05;
					splashTimer.Interval = fadeInterval;
				}
				else
				{
					formStatus = FormStatus.Closed;
				}
			}
			else if (formStatus == FormStatus.Open)
			{
				splashTimer.Interval = showSplashInterval;
				if (doFadeClose)
				{
					formStatus = FormStatus.Closing;
				}
				else
				{
					formStatus = FormStatus.Closed;
				}	
			}
			else if (formStatus ==FormStatus.Closed)
			{
				splashTimer.Enabled = false;
				splashTimer.Dispose();
				// MainForm is still the splash form here, so this closes it and OnMainFormClosed
				// brings up the real main form.
				MainForm.Close();
			}
		}

		// The splash form is closed, so display the main form
		protected override void OnMainFormClosed(object sender, EventArgs e)
		{
			if (sender is Form)
			{
				if ((Form)sender == splashForm)
				{
					// Change over the main form to be the new form
					this.MainForm = mainForm;
					// And display it...
					MainForm.Show();
				}
				else if ((Form)sender == mainForm)
				{
					// Pass on to base to perform expected actions
					base.OnMainFormClosed(sender, e);
				}
			}
		}

		public bool DoFadeOpen
		{
			set 
			{ 
				if (value)
				{
					// Must be set after construction; the form starts invisible and the Opening
					// state fades it in.
					MainForm.Opacity = 0.0;
					formStatus = FormStatus.Opening;
				}
				   
			}
		}

		public bool DoFadeClose
		{
			set 
			{
				this.doFadeClose = value;
			}
		}

		public int SecondsSplashShown
		{
			set 
			{ 
				// Seconds become milliseconds, e.g. 3 gives 3000; takes effect at the next Open
				// tick.
				showSplashInterval = value * 1000;
			}
		}
	}
}
