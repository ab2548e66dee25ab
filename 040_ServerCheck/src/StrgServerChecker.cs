using System.Threading;
using CommonLib;
using DataMan.Enumerations;
using DataMan.Network;
using DataMan.Structs;
using ServerCheck.Network;

namespace ServerCheck
{
    /// <summary>
    /// Result of one storage heartbeat check: true when the storage answered.
    /// </summary>
    public class CheckEventArgs : System.EventArgs
    {
        public bool ResponseCode { get; set; }
    }

    /// <summary>
    /// Checks that the local storage service still answers on its control port: every heartbeat
    /// period it connects (up to retryCount tries, each waiting connectTimeout), sends the
    /// storage heartbeat (CMD_HEARTBEAT, as a client's storage session sends it), waits
    /// responseTimeout for the answer, disconnects and reports the result through Event.
    /// </summary>
    public class StrgServerChecker : ControlSession
    {
        public delegate void EventSink(CheckEventArgs e);
        public new event EventSink Event;

        private readonly int _heartbeatTime;
        private readonly int _connectTimeout;
        private readonly int _responseTimeout;
        private readonly int _retryCount;

        private readonly AutoResetEvent _connectWait = new AutoResetEvent(false);
        private readonly AutoResetEvent _responseWait = new AutoResetEvent(false);
        private readonly object _checkLock = new object();
        private bool _connected;
        private ushort _sequence;

        public StrgServerChecker(int heartbeatTime, int connectTimeout, int responseTimeout, int retryCount)
            : base(DEF_NETWORK.LOCAL_ADDRESS, DEF_NETWORK.DEFAULT_CONTROL_STORAGE_PORT, "", "")
        {
            _heartbeatTime = heartbeatTime;
            _connectTimeout = connectTimeout;
            _responseTimeout = responseTimeout;
            _retryCount = retryCount;
        }

        /// <summary>First check after dueTime ms, then one every heartbeat period.</summary>
        public void StartTimer(int dueTime)
        {
            _timer.Change(dueTime, _heartbeatTime);
        }

        public void StopTimer()
        {
            KillTimer();
        }

        protected override void OnTimer(object sender)
        {
            // A check still waiting on a hung storage lets the next tick pass.
            if (!Monitor.TryEnter(_checkLock))
            {
                return;
            }
            try
            {
                bool answered = Check();
                if (Event != null)
                {
                    Event(new CheckEventArgs() { ResponseCode = answered });
                }
            }
            finally
            {
                Monitor.Exit(_checkLock);
            }
        }

        private bool Check()
        {
            // A fresh link per check: the loops of the last one may still be winding down.
            _socketConnection = new TCPConnection();
            _socketConnection.Connect_Callback += OnConnect;
            _socketConnection.Disconnect_Callback += OnIgnore;
            _socketConnection.Response_Callback += OnResponse;
            _socketConnection.Event_Callback += OnIgnore;
            _socketConnection.Media_Callback += OnIgnore;
            try
            {
                for (int i = 0; i < _retryCount && !_connected; i++)
                {
                    _connectWait.Reset();
                    _socketConnection.Connect(Address, Port);
                    _connectWait.WaitOne(_connectTimeout);
                }
                if (!_connected)
                {
                    return false;
                }

                var header = new VNP_CMD_HEADER();
                header.command = (byte)VNPE_COMMAND_ID.CMD_HEARTBEAT;
                header.sequence = ++_sequence;
                _responseWait.Reset();
                _socketConnection.BeginSend<VNP_CMD_HEADER>(header);
                return _responseWait.WaitOne(_responseTimeout);
            }
            finally
            {
                _connected = false;
                _socketConnection.Disconnect();
            }
        }

        private void OnConnect(StateObject state)
        {
            _connected = state.EventArgs.ResponseCode == ResponseCode.Connect_OK;
            _connectWait.Set();
        }

        private void OnResponse(StateObject state)
        {
            var packet = state.Packet as Packet<VNP_CMD_HEADER>;
            if (packet != null && packet.PacketHeader.command == (byte)VNPE_COMMAND_ID.CMD_HEARTBEAT
                && packet.PacketHeader.sequence == _sequence)
            {
                _responseWait.Set();
            }
        }

        private void OnIgnore(StateObject state)
        {
        }
    }
}
