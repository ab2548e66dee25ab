/*
 * Event argument types: a camera uid with a delete-files flag, and an email CC address.
 */
using System;
using SETUP_UI.Common.Main;

namespace SETUP_UI.Common
{
	public class DeleteRecordingFilesEventArg : EventArgs
	{
		public uint CameraUid { get; set; }
		public bool IsDeleteFile { get; set; }
	}

	public class SetEmailCCAddressEventArg : EventArgs
	{
		public string EmailAddress { get; set; }
	}
}
