namespace ServerCheck.Network
{
    /// <summary>
    /// The three loops of a TCPConnection (DataMan's Worker plus the send and receive loops): each
    /// runs on a pool thread until RequestStop.
    /// </summary>
    public sealed class Worker
    {
        /// <summary>
        /// The flag is volatile so loops on pool threads see RequestStop without a cached value.
        /// </summary>
        private volatile bool _shouldStop;

        public bool IsAlive
        {
            // This reflects only the flag, not whether a loop is still inside OnThread.
            get { return _shouldStop != true; }
        }

        /// <summary>
        /// OnThread is called back to back with no wait, so any pacing is up to the connection. An
        /// object of the wrong type ends the loop at once.
        /// </summary>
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

        public void DoSend(object obj)
        {
            var connection = obj as TCPConnection;
            if (connection == null)
            {
                return;
            }

            while (_shouldStop != true)
            {
                connection.OnThreadSend();
            }
        }

        public void DoReceive(object obj)
        {
            var connection = obj as TCPConnection;
            if (connection == null)
            {
                return;
            }

            while (_shouldStop != true)
            {
                connection.OnThreadReceive();
            }
        }

        /// <summary>
        /// This only clears the flag; it starts no thread.
        /// </summary>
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
