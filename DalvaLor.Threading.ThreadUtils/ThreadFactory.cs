/*
 * Creates named threads whose entry point is wrapped so that each new thread gets the log4net NDC
 * stack its creator had, optionally sleeps first, and then runs the given function. Any exception
 * thrown by that function is logged as fatal rather than escaping the thread.
 */
using System;
using System.Collections;
using System.Threading;
using System.Reflection;
using log4net;
using DalvaLor.IO.IOUtils;

namespace DalvaLor.Threading.ThreadUtils
{
	/// <summary>
	/// Creates threads for the CMM and its components.
	/// </summary>
	/// <remarks>
	/// It hooks into log4net's NDC class to automatically inherit the NDC stack from the parent
	/// thread.
	/// </remarks>
	public class ThreadFactory
	{
		public static Thread CreateThread(string assemblyName, string instanceName, string shortDescription, ThreadStart fn, TimeSpan delay)
		{
			ThreadStartWrapper wrapper = new ThreadStartWrapper(fn, delay, shortDescription);
			ThreadStart ts = new ThreadStart(wrapper.DoIt);
			Thread t = new Thread(ts);

			// The name is built as assembly, instance and description joined by dots, for example
			// "Asm.inst.io", or "Asm.io" when the instance name is null or empty.
			string name = assemblyName;
			if(instanceName != null && instanceName != "")
				name += ('.' + instanceName);
			name += ('.' + shortDescription);
			t.Name = name;

			return t;
		}

		public static Thread CreateThread(string instanceName, string shortDescription, ThreadStart fn, TimeSpan delay)
		{
			// The shorter overloads call the five-argument version directly, so the calling
			// assembly is still the code that called them.
			return CreateThread(Assembly.GetCallingAssembly().FullName, instanceName, shortDescription, fn, delay);
		}

		public static Thread CreateThread(string instanceName, string shortDescription, ThreadStart fn)
		{
			return CreateThread(Assembly.GetCallingAssembly().FullName, instanceName, shortDescription, fn, TimeSpan.Zero);
		}

		public static Thread CreateThread(string shortDescription, ThreadStart fn)
		{
			return CreateThread(Assembly.GetCallingAssembly().FullName, null, shortDescription, fn, TimeSpan.Zero);
		}
	}

	/// <summary>
	/// A class for delaying thread start.
	/// </summary>
	internal class ThreadStartWrapper
	{
		private static readonly Log log = new Log();
		private ThreadStart fn = null;
		private TimeSpan delay = TimeSpan.Zero;
		private Stack ndcStack;
		private string shortDescription;

		internal ThreadStartWrapper(ThreadStart fn, TimeSpan delay, string shortDescription)
		{
			this.shortDescription = shortDescription;
			this.delay = delay;
			this.fn = fn;
			// The stack is copied here because the constructor runs on the creating thread, while
			// DoIt runs on the new one.
			this.ndcStack = NDC.CloneStack();
		}
		internal void DoIt()
		{
			NDC.Inherit(ndcStack);

			try
			{
				if(delay != TimeSpan.Zero)
					Thread.Sleep(delay);

				fn();
			}
			catch(Exception ex)
			{
				// The thread ends once the exception is logged.
				log.Fatal(Thread.CurrentThread.Name + " died! Exception: {0}", ex);
			}
		}
	}
}
