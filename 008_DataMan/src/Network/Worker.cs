namespace DataMan.Network
{
    /// <summary>
    /// Our worker.
    /// </summary>
    class Worker
    {
        // Volatile is used as hint to the compiler that this data
        // member will be accessed by multiple threads.
        private volatile bool _shouldStop;

        // This method will be called when the thread is started.
        public void DoWork(object data)
        {
            // Any argument that is not a SocketConnection makes the thread return at once without
            // servicing anything.
            SocketConnection sc = data as SocketConnection;

            if (sc == null)
                return;

            // Servicing repeats until RequestStop is called; the flag is only checked between
            // OnThread calls, so a call in progress finishes first.
            while (!_shouldStop)
            {
                sc.OnThread();
            }
        }

        public void RequestStop()
        {
            _shouldStop = true;
        }
    }
}
