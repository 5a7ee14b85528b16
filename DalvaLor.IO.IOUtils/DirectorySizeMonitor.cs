using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace DalvaLor.IO.IOUtils
{
	/// <summary>
	/// Continuous monitors a directory's size, and raises an event when necessary.
	/// </summary>
	public class DirectorySizeMonitor :
		IDisposable
	{
		private int maxSize;
		private string directory;
		private TimeSpan pollPeriod;

		[NonSerialized]
		private EventHandler oversized;

		private Thread pollThread;
		private ManualResetEvent exitThread;

		//	--------------------------------------------------------------------
		/// <summary>
		/// Creates a monitor for the specified directory, raising an event when
		/// the specified maxSize is reached.
		/// </summary>
		/// <param name="directory">Directory to monitor</param>
		/// <param name="maxSize">Maximum size the directory is allowed to grow to
		/// before the <see cref="Oversized"/> event is raised.</param>
		/// <param name="pollPeriod">The period between checking of the directory's size</param>
		/// <param name="autoPurge">True to automatically purge the contents of the
		/// directory when oversized. The purging will ensure the monitored directory is left
		/// with a size below <paramref name="maxSize"/>. Files will
		/// be purged in order from oldest to newest.</param>
		public DirectorySizeMonitor( string directory, int maxSize, TimeSpan pollPeriod, bool autoPurge )
		{
			this.directory = directory;
			this.maxSize = maxSize;
			this.pollPeriod = pollPeriod;
			if ( autoPurge )
			{
				// Subscribed before any outside handler can be added, so the purge runs first on
				// each oversize check and later subscribers see the directory after purging.
				oversized += new EventHandler( DirectorySizeMonitor_Oversized );
			}

			exitThread = new ManualResetEvent( false );
			pollThread = new Thread( new ThreadStart( PollThread ) );
			// A background thread, so a monitor that is never disposed does not keep the process alive.
			pollThread.IsBackground = true;
			pollThread.Start();
		}

		protected void OnOversized()
		{
			if ( oversized != null )
			{
				// Handlers run on the poll thread.
				oversized( this, EventArgs.Empty );
			}
		}

		public event EventHandler Oversized
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add { oversized += value; }
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove { oversized -= value; }
		}

		//	--------------------------------------------------------------------
		/// <summary>
		/// Stops monitoring the directory.
		/// </summary>
		public void StopMonitoring()
		{
			exitThread.Set();
		}

		//	--------------------------------------------------------------------
		private void PollThread()
		{
			// A zero timeout only tests the event, so a stop request is noticed after the current
			// sleep ends, up to one pollPeriod later.
			while ( !exitThread.WaitOne( 0, false ) )
			{
				if ( FileUtils.SizeOfFilesInDirectory( directory ) > maxSize )
				{
					OnOversized();
				}
				Thread.Sleep( pollPeriod );
			}
		}

		private Log log = new Log();

		private void DirectorySizeMonitor_Oversized( object sender, EventArgs e )
		{
			long directorySize = FileUtils.SizeOfFilesInDirectory( directory );

			ICollection sortedFiles = FileUtils.FilesOrderedByDate( directory );

			foreach ( System.IO.FileInfo fi in sortedFiles )
			{
				try
				{
					log.Debug( "Deleting {0}", fi.FullName );
					File.Delete( fi.FullName );
					directorySize -= fi.Length;
					// Strictly below maxSize, while raising needs strictly above. With maxSize
					// 1000 and 1500 bytes, deleting files of 300 and 400 bytes gives 1200 then
					// 800, and deletion stops.
					if ( directorySize < maxSize )
					{
						break;
					}
				}
				catch ( Exception ex )
				{
					// The file's length stays in the running total, so deletion continues with the
					// next file.
					log.Info( "DirectorySizeMonitor failed to delete {0}: {1}", fi.FullName, ex );
				}
			}
		}

		#region IDisposable Members
		private bool disposed = false;

		public void Dispose()
		{
			Dispose( true );
		}

		private void Dispose( bool disposing )
		{
			if ( !disposed )
			{
				// Set first so repeated calls signal the stop only once.
				disposed = true;
				StopMonitoring();
			}
		}

		~DirectorySizeMonitor()
		{
			Dispose( false );
		}
		#endregion
	}
}
