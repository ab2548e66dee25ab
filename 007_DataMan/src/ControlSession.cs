/*
 * Abstract session that adds credentials, a connection check on the inherited socket connection,
 * subscriber events for device notifications and command responses, and a periodic timer whose
 * ticks a subclass handles in OnTimer, switched on and off by SetTimer and KillTimer.
 */
using System;
using System.Threading;
using DataMan.Enumerations;
using DataMan.Network;

namespace DataMan
{
	abstract class ControlSession : Session
	{
		public String			UserID		{ get; set; }
		public String			Password	{ get; set; }
		public Boolean IsConnect
		{
			get
			{
				if ((_socketConnection == null) || (_socketConnection.IsConnection == false))
					return false;

				return true;
			}
		}

		public delegate void DeviceEventSink(global::DataMan.EventArgs.DeviceEventArgs e);
		public event DeviceEventSink Event;
		public event DeviceEventSink Response;

		public ControlSession(String address, Int32 port, String userID, String password) : base(address, port)
		{
			this.UserID = userID;
			this.Password = password;

			// The one-argument Timer constructor creates a disabled timer, so OnTimer does not run
			// until SetTimer is called.
			if (_timer == null)
				_timer = new Timer(new TimerCallback(this.OnTimer));
		}

		protected void FireEvent(global::DataMan.EventArgs.DeviceEventArgs e)
		{
			if (Event != null)
			{
				Event(e);
			}
		}

		protected void FireResponse(global::DataMan.EventArgs.DeviceEventArgs e)
		{
			if (Response != null)
			{
				Response(e);
			}
		}

		protected void SetTimer()
		{
			// Due time 0 runs OnTimer at once, then every 5000 ms on a thread-pool thread.
			_timer.Change(0, 5000);
		}

		protected void KillTimer()
		{
			// -1 is Timeout.Infinite, which stops the timer without disposing it.
			_timer.Change(-1, -1);
		}

		protected abstract void OnTimer(Object sender);
		protected Timer _timer;
	}
}
