/*
 * Calls a SocketConnection's OnThread in a loop until RequestStop is called; DoWork takes an
 * object so it fits a thread start delegate.
 */
namespace DataMan.Network
{
	public sealed class Worker
	{
		/// <summary>
		/// volatile so the DoWork loop sees a stop that another thread requests.
		/// </summary>
		private volatile bool _shouldStop;

		public bool IsAlive
		{
			get
			{
				var result = false;
				if (_shouldStop != true)
				{
					result = true;
				}
				return result;
			}
		}

		public void DoWork(object obj)
		{
			var connection = obj as SocketConnection;
			if (connection == null)
			{
				return;
			}

			while (_shouldStop != true)
			{
				connection.OnThread();
			}
		}

		public void RequestStart()
		{
			_shouldStop = false;
		}

		public void RequestStop()
		{
			_shouldStop = true;
		}
	}
}
