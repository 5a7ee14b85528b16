using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using DalvaLor.IO.IOUtils;

namespace DalvaLor.Threading.ThreadUtils
{
	/// <summary>
	/// A simple way for the CMM to spawn worker threads.
	/// </summary>
	public class Worker : IWorker
	{
		private static readonly Log log = new Log();
		private Thread							workThread;
		private string							instanceName;
		private string							shortDescription;
		private string							assemblyName;

		public int QueueSize { get { return workQueue.Count; } }
		public virtual string Name { get { return "Worker"; } }

		/// <summary>
		/// Create a worker.
		/// </summary>
		/// <remarks>
		/// The name is used for debugging when creating the work thread et al.
		/// </remarks>
		/// <param name="startImmediately">Whether to start the worker thread straight away.</param>
		public Worker(bool startImmediately, string instanceName, string shortDescription)
		{
			this.shortDescription = shortDescription;
			this.instanceName = instanceName;
			// The calling assembly's name becomes the first part of the worker thread's name.
			assemblyName = Assembly.GetCallingAssembly().FullName;

			// When this is false, the subclass must call StartWorkerThread itself, or queued jobs
			// never run.
			if(startImmediately)
			{
				StartWorkerThread();
			}
		}

		protected void StartWorkerThread()
		{
			this.workThread = ThreadFactory.CreateThread(this.assemblyName, this.instanceName, this.shortDescription, new ThreadStart(WorkThreadMethod), TimeSpan.Zero);
			this.workThread.Start();
		}

		/// <summary>
		/// Remove all the work from the queue.
		/// </summary>
		protected void ClearQueue()
		{
			workQueue.Clear();
		}

		public Queue GetQueue()
		{
			return workQueue;
		}

		#region Work queues and threads

		private Queue workQueue = System.Collections.Queue.Synchronized(new Queue());
		private AutoResetEvent workQueueEvent = new AutoResetEvent(false);
		private bool exitWorkThread = false;
		private int paused = 0;

		private void WorkThreadMethod()
		{
			try
			{
				while(!this.exitWorkThread)
				{
					// Jobs are peeked rather than dequeued, so a job stays at the head of the
					// queue while it runs and is removed only after it succeeds or fails for good.
					while(QueueSize != 0 && !this.exitWorkThread && !this.Paused)
					{
						log.Debug("{0} is looking for work", this.Name);

						IJob workItem = null;
						lock(workQueue.SyncRoot)
						{
							if(workQueue.Count != 0)
								workItem = workQueue.Peek() as IJob;
						}

						if(workItem != null)
						{
							log.Debug("{0} takes job {1} leaving {2} items in queue", this.Name, workItem, QueueSize);
							try
							{
								workItem.Perform(this);
								log.Debug("{0} finishes job {1} leaving {2} items in queue", this.Name, workItem, QueueSize);

								// If we have succeeded, then remove it from the queue ourselves rather than
								// have Perform() do it, since that might throw an exception.
								lock(workQueue.SyncRoot)
								{
									// The head is checked against the job before dequeuing,
									// because ClearQueue or another caller may have emptied or
									// changed the queue while Perform ran.
									if(workQueue.Count != 0 && workQueue.Peek() == workItem)
										workQueue.Dequeue();
								}

								// JobFinished runs after the dequeue and its exceptions are only
								// logged, so a failing hook never makes a finished job run again.
								try
								{
									this.JobFinished(workItem);
								}
								catch(Exception ex)
								{
									log.Error("JobFinished() for {0} threw an exception: {1}. Stack trace: {2}", this.Name, ex.Message, ex.StackTrace);
								}
							}
							catch(ReissueException)
							{
								log.Debug("{0} failed to do job {1}; reissue requested", this.Name, workItem);
							}
							catch(Exception ex)
							{
								log.Debug("{0} failed to do job {1}; discarded", this.Name, workItem);
								log.Error("Exception was {0} - Stack trace: {1}", ex.Message, ex.StackTrace);

								lock(workQueue.SyncRoot)
								{
									if(workQueue.Count != 0 && workQueue.Peek() == workItem)
										workQueue.Dequeue();
								}
							}
						}
						else
						{
							log.Debug("{0} couldn't find any items in queue", this.Name, QueueSize);
						}
					}

					if(this.Paused)
						log.Debug("{0} is paused with {1} items in queue", Name, QueueSize);
					else if(this.exitWorkThread)
						log.Debug("{0} is about to exit with {1} items in queue", Name, QueueSize);
					else
					{
						log.Debug("{0} finished available work leaving {1} items in queue", Name, QueueSize);
						// OnBecomingIdle runs only when the queue drains while the worker is
						// neither paused nor exiting.
						OnBecomingIdle();
					}

					if(!this.exitWorkThread)
					{
						// The event is auto-reset, so a Set from AddJobToQueue, Resume, CheckQueue
						// or Exit wakes one wait. A Set made while jobs are running is kept and
						// causes one extra pass through the loop.
						workQueueEvent.WaitOne();
					}
					log.Debug("{0} woke up with {1} items in queue", Name, QueueSize);
				}
			}
			catch(Exception ex)
			{
				log.Error("Worker thread died: {0}", ex);
			}
			finally
			{
				// Clearing the thread field here makes IsRunning false once the loop ends, whether
				// it exits normally or dies from an exception.
				workThread = null;
			}
		}

		public bool IsRunning
		{
			get
			{
				return this.workThread != null;
			}
		}

		protected void Exit()
		{
			this.exitWorkThread = true;
			// Set wakes a thread that is waiting, so it sees the exit flag. A job that is already
			// running is not interrupted.
			workQueueEvent.Set();
		}

		/// <summary>
		/// Called when the worker thread has finished its allotted task for the time being.
		/// Can be used to ask for more work, etc.
		/// </summary>
		protected virtual void OnBecomingIdle()
		{
		}

		public void AddJobToQueue(IJob work)
		{
			workQueue.Enqueue(work);
			log.Debug("{0} receives new job {1} leaving {2} items in queue", Name, work, QueueSize);

			// signal that work has arrived
			workQueueEvent.Set();
		}

		/// <summary>
		/// Called when a work item/job has been successfully completed.
		/// </summary>
		protected virtual void JobFinished(IJob job)
		{
		}

		public virtual bool Paused
		{
			get
			{
				return this.paused != 0;
			}
		}
		public void Pause()
		{
			log.Debug("{0} has been paused", this.Name);
			// Pause calls nest. Two Pause calls need two Resume calls before work continues. The
			// count changes atomically, so calls from several threads are all counted.
			System.Threading.Interlocked.Increment(ref this.paused);
		}

		public void Resume()
		{
			log.Debug("{0} has been resumed", this.Name);
			// The thread is woken only when the count goes back to zero. A Resume with no matching
			// Pause makes the count negative, and Paused then stays true.
			if(System.Threading.Interlocked.Decrement(ref this.paused) == 0)
				workQueueEvent.Set();
		}

		public void CheckQueue()
		{
			log.Debug("{0} was kicked into action", this.Name);
			workQueueEvent.Set();
		}

		#endregion
	}

	/// <summary>
	/// Used for allowing a job to fail and be reissued.
	/// </summary>
	public class ReissueException : Exception
	{
		public ReissueException()
			: base("Job failed; will be reissued")
		{
		}
	}
}
