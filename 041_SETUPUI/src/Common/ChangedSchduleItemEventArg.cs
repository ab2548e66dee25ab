/*
 * Event argument holding a schedule's uid, its previous uid and its name.
 */
using System;

namespace SETUP_UI.Common
{		
	public class ChangedSchduleItemEventArg : EventArgs
	{
		public UInt32 PreScheduleUid { get; set; }
		public UInt32 ScheduleUid { get; set; }
		public string ScheduleName { get; set; }
	}
}
