/*
 * Carries one timestamp value as a long plus two int fields, with public fields and no behavior.
 */
using System.Net.Sockets;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace SETUP_UI.StreamSource
{
    	public class H264TimeStamp
	{
		public long timestamp;
		public int rec_time_high;
		public int rec_time_low;
	}
}
