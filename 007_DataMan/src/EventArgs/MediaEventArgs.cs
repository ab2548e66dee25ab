/*
 * Event data holding an untyped media stream with its time zone and daylight values.
 */
using System;
using System.Runtime.InteropServices;

namespace DataMan.EventArgs
{
	[ComVisibleAttribute(false)]
	public class MediaEventArgs : System.EventArgs
	{
		public Int32    Timezone	{ get; set; }
		public Byte		Daylight	{ get; set; }
		public Object	MediaStream	{ get; set; }
	}
}
