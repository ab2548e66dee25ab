/*
 * Payload type of ControlSession's event sinks, carrying a sequence number, event or response
 * code, description, time zone values, command bytes and untyped data.
 */
using System;
using System.Runtime.InteropServices;
using DataMan.Enumerations;

namespace DataMan.EventArgs
{
	[ComVisibleAttribute(false)]
	public class DeviceEventArgs : System.EventArgs
	{
		public UInt16		Seq			{ get; set; }
		public EventCode	EventCode	{ get; set; }
		public ResponseCode ResponseCode{ get; set; }
		public Description	Description	{ get; set; }
		public Int32		Timezone	{ get; set; }
		public Byte			Daylight	{ get; set; }
		public Object		Data		{ get; set; }
		public Byte			Command		{ get; set; }
		public Byte			SubCommand
		{
			get;
			set;
		}
	}
}
