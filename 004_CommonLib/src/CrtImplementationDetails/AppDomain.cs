/*
 * Keeps a per-AppDomain stack of EventHandler callbacks and runs them when the domain unloads or
 * the process exits. The static constructor creates the lock before the instance, whose
 * constructor subscribes one handler to both events. AddHandler pushes and the unload handler
 * walks the stack under that same lock, so registrations from other threads wait while teardown
 * runs.
 */
namespace CrtImplementationDetails {

[global::System.Serializable]
class OpenMPWithMultipleAppdomainsException : global::System.Exception
{
	protected OpenMPWithMultipleAppdomainsException(
		global::System.Runtime.Serialization.SerializationInfo info,
		global::System.Runtime.Serialization.StreamingContext context)
		:
		base(info, context) { }
	
	public OpenMPWithMultipleAppdomainsException() { }
}



/// <summary>
/// Allows run-time registration of module uninitializers. This class is a
/// singleton in each AppDomain.
/// </summary>
class ModuleUninitializer : global::System.Collections.Stack
{
	static object @lock;
	
	[global::System.Security.SecurityCritical]
	static ModuleUninitializer()
	{
		// Assigned before the instance is created, so the lock exists before AddHandler can be
		// reached.
		@lock = new object();
		_ModuleUninitializer = new ModuleUninitializer();
	}

	[global::System.Security.SecuritySafeCritical]
	internal void AddHandler(global::System.EventHandler handler)
	{
		bool lockTaken = false;

		try
		{
			// lockTaken lets the finally block release only a lock that was actually acquired.
			global::System.Threading.Monitor.Enter(@lock, ref lockTaken);
			
			global::System.Runtime.CompilerServices.RuntimeHelpers
				.PrepareDelegate(handler);
			
			// Stack enumeration is last-in first-out, so handlers run in reverse registration
			// order.
			Push(handler);
		}
		finally
		{
			if (lockTaken)
				global::System.Threading.Monitor.Exit(@lock);
		}
	}


	internal static ModuleUninitializer _ModuleUninitializer;
	
	[global::System.Security.SecuritySafeCritical]
	private ModuleUninitializer()
	{
		global::System.EventHandler handler = new global::System.EventHandler(
			SingletonDomainUnload);
		
		global::System.AppDomain.CurrentDomain.DomainUnload += handler;
		global::System.AppDomain.CurrentDomain.ProcessExit += handler;
	}

	[global::System.Security.SecurityCritical]
	[global::System.Runtime.ConstrainedExecution.PrePrepareMethod]
	private void SingletonDomainUnload(object source,
		global::System.EventArgs arguments)
	{
		bool lockTaken = false;

		try
		{
			global::System.Threading.Monitor.Enter(@lock, ref lockTaken);
			
			global::System.Collections.IEnumerator enumerator =
				GetEnumerator();
			
			try
			{
				// A handler that throws ends this loop, so later handlers do not run.
				while (enumerator.MoveNext())
					((global::System.EventHandler)enumerator.Current).Invoke(
						source, arguments);
			}
			finally
			{
				global::System.IDisposable disposable = enumerator
					as global::System.IDisposable;
					
				if (disposable != null)
					disposable.Dispose();
			}
		}
		finally
		{
			if (lockTaken)
				global::System.Threading.Monitor.Exit(@lock);
		}
	}
}

} // namespace CrtImplementationDetails
