using System;
using System.Windows.Forms;
using System.Threading;

namespace DalvaLor.GUI.Splash
{
	/// <summary>
	/// Summary description for SplashAppContext.
	/// </summary>
	public class SplashAppContext : ApplicationContext
	{
		/// <summary>
		/// Runs on a separate thread, so it must not touch the forms directly.
		/// </summary>
		public delegate void InitialiseDelegate();

		// The delegate that will perform the initialisation
		private InitialiseDelegate initialiseDelegate;

		// Form references
		private Form mainForm = null;
		private Form splashForm = null;

		// The timer that will display the main form...
		private System.Windows.Forms.Timer splashTimer = new System.Windows.Forms.Timer();

		// Event object to signal when the initialisation has finished
		private ManualResetEvent initialiseFinishedEvent = new ManualResetEvent(false);

		// The initialise thread...
		private Thread initialiseThread = null;

		public SplashAppContext(Form mainForm, InitialiseDelegate initialiseDelegate, Form splashForm) :
			base(splashForm)
		{
			// Save the references to the forms
			this.initialiseDelegate = initialiseDelegate;
			this.mainForm = mainForm;
			this.splashForm = splashForm;

			// Event to signal when the initialisation has finished...
			initialiseFinishedEvent.Reset();

			// Start off the initialise thread...
			initialiseThread = DalvaLor.Threading.ThreadUtils.ThreadFactory.CreateThread("InitialiseThread", new ThreadStart(InitialiseThreadEntry));
			// Started before the timer so initialisation overlaps the minimum splash time.
			initialiseThread.Start();

			// Prepare the timer to display the forms...
			splashTimer.Tick += new EventHandler(SplashTimeUp);
			// Two seconds is the shortest time the splash stays up, unless SecondsSplashShown
			// changes it.
			splashTimer.Interval = 2000;
			splashTimer.Enabled = true;
		}

		// The thread that will perform the initialisation
		private void InitialiseThreadEntry()
		{
			// Perform the long running intialisation operation...
			initialiseDelegate();

			// Set the event to signal to the splash screen that it can remove itself
			initialiseFinishedEvent.Set();
		}

		// The show time for the splash form is up
		private void SplashTimeUp(object sender, EventArgs e)
		{
			// Wait until the initialise operation has finished and then remove the splash screen
			initialiseFinishedEvent.WaitOne();
			splashTimer.Enabled = false;
			splashTimer.Dispose();
			// The wait on the initialise event blocks the UI thread until the delegate returns, so
			// the splash never closes before initialisation ends.
			MainForm.Close();
		}

		// Modify the time the splash form is shown
		public int SecondsSplashShown
		{
			set 
			{ 
				// Seconds become milliseconds, e.g. 5 gives 5000; zero or negative values make the
				// Timer throw.
				splashTimer.Interval = value*1000;
			}
		}

		// The splash form is closed, so display the main form
		protected override void OnMainFormClosed(object sender, EventArgs e)
		{
		    // Closing the splash form passes control to the main form; only closing the main form
		    // ends the application through the base handler.
		    if ((Form)sender == splashForm)
		    {
		        // Change over the main form to be the new form
		        MainForm = mainForm;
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
}
