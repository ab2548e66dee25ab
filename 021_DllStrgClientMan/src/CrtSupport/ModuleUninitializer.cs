/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor builds the lock and the single instance,
 * and that instance subscribes one handler to both events. AddHandler pushes callbacks under the
 * lock, and the unload handler walks the stack under the same lock, so callbacks run newest first.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;

namespace CrtSupport {
	internal class ModuleUninitializer : Stack {

		#region Managing methods

		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler) {
			Boolean lockWasTaken = false;
			
			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				RuntimeHelpers.PrepareConstrainedRegions();
				// The ref flag becomes true only once the monitor is held, so the finally block
				// releases only a lock that was actually taken.
				Monitor.Enter(@lock, ref lockWasTaken);
				// Prepare for eventual failure
				RuntimeHelpers.PrepareDelegate(handler);
				// Enqueue action
				Push(handler);
			}
			finally {
				if (lockWasTaken) {
					Monitor.Exit(@lock);
				}
			}
		}

		#endregion



		#region Singleton property

		[SecurityCritical]
		static ModuleUninitializer() {
			// The lock is created before the instance, so AddHandler and the unload handler always
			// find it set.
			@lock = new Object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		internal static ModuleUninitializer _ModuleUninitializer;
		static Object @lock;

		#endregion



		#region Constructors

		[SecuritySafeCritical]
		private ModuleUninitializer() {

			// Register to AppDomain events
			EventHandler h = this.SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += h;
			AppDomain.CurrentDomain.ProcessExit += h;
		}

		#endregion



		#region Uninitializer method

		[PrePrepareMethod]
		[SecurityCritical]
		private void SingletonDomainUnload(Object source, EventArgs arguments) {
			Boolean lockWasTaken = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try {
				RuntimeHelpers.PrepareConstrainedRegions();
				// Callbacks run while the lock is held, so AddHandler from another thread waits
				// until every callback has finished.
				Monitor.Enter(@lock, ref lockWasTaken);
				// Execute queued action
				foreach (EventHandler action in this)
					action(source, arguments);
			}
			finally {
				if (lockWasTaken) {
					Monitor.Exit(@lock);
				}
			}
		}

		#endregion

	}
}
