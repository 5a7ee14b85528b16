namespace DalvaLor.Threading.ThreadUtils
{
	/// <summary>
	/// Represents work that a IWorker can do.
	/// </summary>
	public interface IJob
	{
		/// <summary>
		/// The work! Go team go!
		/// </summary>
		/// <param name="worker">The thread that's performing the task.</param>
		void Perform(IWorker worker);
	}

	/// <summary>
	/// A worker runs queued jobs one at a time. Pause and Resume calls nest and should be matched.
	/// </summary>
	public interface IWorker
	{
		void AddJobToQueue(IJob work);
		bool Paused { get; }
		void Pause();
		void Resume();
		bool IsRunning { get; }
	}
}
