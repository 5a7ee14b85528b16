using System;
using System.Threading;
using System.Collections;
using System.Diagnostics;
using DalvaLor.IO.IOUtils;

namespace DalvaLor.Threading.ThreadUtils
{
	/// <summary>
	/// Easier inter-thread synchronization between objects, accessible through scoping: just make
	/// sure you dispose of the returned object upon completion of the critical portion!  Lock simply
	/// provides assistance in dealing with definite logjams like deadlocking, but provides the 
	/// true value available because of multiple options for what to lock, since bugs created by
	/// developers trying to lock things (or lock things in the wrong order, with the wrong type,
	/// with something that doesn't have proper reference semantics, etc.) can be found immediately,
	/// guaranteeing correctness.  Furthermore, it's easier if you know beforehand that there's a
	/// Dispose() method, rather than having to hope that the lock is returned to you properly
	/// without any chance for interruption or abort...
	/// </summary>
	public class Lock : IDisposable 
	{
		/// <summary>
		/// Whether lock acquisition/release/errors should be visually reported
		/// </summary>
		private static bool provideAssistance = false;
		public static bool ProvideAssistance { get { return provideAssistance; } set { provideAssistance = value; } }

		/// <summary>
		/// If you want to be really clever and use an enormous amount of extra processing power, you can
		/// try to detect deadlocks with Lock::DetectDeadlock = true.  Theoretically this should always
		/// produce an error in the case of a deadlock instead of deadlocking, but in practice it can
		/// be extremely inefficient
		/// </summary>
		private static bool detectDeadlock = false;
		public static bool DetectDeadlock { get { return detectDeadlock; } set { detectDeadlock = value; } }

		/// <summary>
		/// Logging of execution is a nice idea as an alternative to ProvideAssistance, but when we're just
		/// locking locks all over the place in the absence of a clear flow of control, it's quite annoying
		/// to actually use
		/// </summary>
		private static bool doLog = false;
		public static bool DoLog { get { return doLog; } set { doLog = value; } }

		static readonly Log log = new Log();

		/// <summary>
		/// Useful data structures to hold the relationships between the threads and objects locked
		/// </summary>
		static Hashtable threadsWaiting = Hashtable.Synchronized(new Hashtable());
		/// <summary>
		/// Keys are the locked objects themselves, as Monitor sees them: two distinct objects that
		/// compare equal, such as equal strings, have entries of their own.
		/// </summary>
		static Hashtable ownersOfObjects = Hashtable.Synchronized(new Hashtable(new ReferenceComparer()));
		static Hashtable locksForObjects = Hashtable.Synchronized(new Hashtable(new ReferenceComparer()));

		private class ReferenceComparer : IEqualityComparer
		{
			public new bool Equals(object x, object y)
			{
				return object.ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}

		/// <summary>
		/// Mark a lock on an object -- this will block until any locks on that object are released
		/// </summary>
		/// <param name="obj"></param>
		public static IDisposable Acquire(object obj, string desc)
		{	
			// Only the re-entry check runs under the type lock. The blocking Monitor.Enter runs in
			// the constructor outside it, because holding the type lock while blocked would stall
			// every other Acquire and Dispose.
			lock(typeof(Lock))
			{
				// Re-entry applies only to the owning thread. It hands back the same Lock with its
				// count raised, so each Acquire needs its own Dispose.
				if(locksForObjects.ContainsKey(obj) && Thread.CurrentThread.Equals(ownersOfObjects[obj]))
				{
					Lock l = locksForObjects[obj] as Lock;

					l.lockCount++;
					return l;
				}
			}

			return new Lock(obj, desc);
		}

		/// <summary>
		/// Mark a lock on an object -- this will block until any locks on that object are released.
		/// Description will be obtained from the object's .ToString() method.  Note that by default  
		/// Lock::ProvideAssistance is false, in which case the regular Monitor.Enter/Monitor.Exit
		/// methods are used (though this is abstracted from the point of view of the API).  Therefore,
		/// the Description may not be displayed unless Lock::ProvideAssistance = true
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static IDisposable Acquire(object obj)
		{
			// FastLock never touches the tables, so those locks are invisible to deadlock
			// detection and LogStatus.
			if(!ProvideAssistance)
			{
				return new FastLock(obj);
			}

			return Acquire(obj, obj.ToString());
		}

		private class FastLock : IDisposable
		{
			object obj;

			public FastLock(object obj)
			{
				this.obj = obj;	
				Monitor.Enter(obj);
			}

			public void Dispose()
			{
				Monitor.Exit(obj);
			}
		}

		/// <summary>
		/// Keep track of the number of times we've acquired the same lock
		/// </summary>
		private bool disposed = false;
		private object lockedObj = null;
		private string desc = null;
		private int lockCount = 1;

		private Lock(object obj, string desc)
		{
			this.lockedObj = obj;
			this.desc = desc;

			if(doLog)
				log.Debug("Waiting for lock {0}", Description);

			Thread thread = Thread.CurrentThread;

			// Mark that we want to acquire it
			lock(typeof(Lock))
			{
				threadsWaiting[thread] = lockedObj;
				// This runs before Monitor.Enter, so a detected cycle throws without taking the
				// object, and the thread no longer counts as waiting.
				if (DetectDeadlock)
				{
					try
					{
						CheckForDeadlock(thread);
					}
					catch
					{
						threadsWaiting.Remove(thread);
						throw;
					}
				}
			}			

			// Actually wait to acquire it
			System.Threading.Monitor.Enter(lockedObj);

			// Transition from "waiting" to "owning"
			lock(typeof(Lock))
			{
				// All three tables change under the one type lock, so the deadlock walk never sees
				// a half-finished move from waiting to owning.
				threadsWaiting.Remove(thread);				
				ownersOfObjects[lockedObj] = thread;
				locksForObjects[lockedObj] = this;

				if(doLog)
					log.Debug("Acquired lock {0}", Description);
			}
		}

		private void CheckForDeadlock(Thread thread)
		{
			object o = threadsWaiting[thread];
			Thread owner = ownersOfObjects.Contains(o) ? ownersOfObjects[o] as Thread : null;

			// Follows the wait chain from this thread to an owner, then to what that owner waits
			// for, and so on. For example, T1 wants A held by T2, and T2 wants B held by T1, so
			// the walk returns to T1.
			while(owner != null && owner != thread)
			{
				o = threadsWaiting[owner];
				owner = o == null ? null : ownersOfObjects[o] as Thread;
			}

			if(owner == thread)
			{
				log.Error("Deadlock detected");
				// The type lock is already held here, and Monitor re-entry keeps LogStatus from
				// blocking on it.
				Lock.LogStatus();
				throw new ApplicationException("Deadlock detected");
			}
		}

		public string Description
		{
			get
			{
				// The hash tells apart objects whose descriptions read the same.
				return string.Format("{0} (hash {1})", desc, lockedObj.GetHashCode());
			}
		}

		public override string ToString()
		{
			return "Lock on " + Description;
		}

		~Lock()
		{
			// Dispose called at finalization if not specified by the programmer.  For some reason
			// this is allowed in the C# guidelines, which means that if we don't call dispose here,
			// we can infinitely deadlock ourselves because finalization will occur in a different
			// thread.  We don't want to actually clean anything up, because finalization may be
			// totally erroneous.  But basically we want to ensure that this thread actually releases
			// any locks it has, so I can't think of a better way than this (or pretending like 
			// finalization isn't actually a documented part of the language included in the posted 
			// "best practices")
			
			Dispose(false); 
		}

		public void Dispose()
		{
			Dispose(true);
		}

		public void Dispose(bool disposing)
		{
			lock(typeof(Lock))
			{
				// Every Dispose lowers the count. Only the last one releases the monitor, and
				// disposed stops a second release after that.
				if(--lockCount == 0 && !disposed)
				{
					disposed = true;

					ownersOfObjects.Remove(lockedObj);
					locksForObjects.Remove(lockedObj);

					System.Threading.Monitor.Exit(lockedObj);

					if(doLog)
						log.Debug("Released lock {0}", Description);
				}
			}
		}

		public static void LogStatus()
		{
			lock(typeof(Lock))
			{
				log.Debug("Dumping status of locks held");
				log.Debug("----------------------------");

				// Writes to the tables happen only under the type lock, so these enumerations see
				// no concurrent change.
				foreach(Thread thread in threadsWaiting.Keys)
				{
					object obj = threadsWaiting[thread];
					Thread owner = ownersOfObjects[obj] as Thread;
					Lock l = locksForObjects[obj] as Lock;

					// The object may not be owned yet, so it has no owner or Lock to describe.
					log.Debug("Thread {0} is waiting for lock {1}, which is held by thread {2}", 
						ThreadDesc(thread), l == null ? obj.ToString() : l.Description, owner == null ? "none" : ThreadDesc(owner));					
				}

				log.Debug("--");

				// Note that no one is WAITING in here, so we only show threads that have the lock
				foreach(object obj in locksForObjects.Keys)
				{											
					Lock l = locksForObjects[obj] as Lock;					
					Thread owner = ownersOfObjects[obj] as Thread;

					log.Debug("Thread {0} holds lock {1}", ThreadDesc(owner), l.Description);
				}

				log.Debug("----------------------------");
			}

		}

		/// <summary>
		/// Builds text like "Unnamed(ThreadPool)(Dead)#42", with the thread's hash code at the end.
		/// </summary>
		private static string ThreadDesc(Thread thread)
		{
			string str = "";


			if(thread.Name != null && thread.Name != "")
			{
				str = thread.Name;
			}
			else
			{
				str = "Unnamed";
			}
			
			if(thread.IsThreadPoolThread)
			{
				str += "(ThreadPool)";
			}

			if(!thread.IsAlive)
			{
				str += "(Dead)";
			}
			
			str += "#" + thread.GetHashCode().ToString();

			return str;
		}
	}
}
