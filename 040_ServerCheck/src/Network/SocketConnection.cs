using System.Net.Sockets;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Network;
using DataMan.Structs;

namespace ServerCheck.Network
{
    /// <summary>
    /// Carries a received packet or a connection result to the session (DataMan's StateObject).
    /// </summary>
    public class StateObject
    {
        public object Packet { get; set; }
        public DeviceEventArgs EventArgs { get; set; }
    }

    /// <summary>
    /// Base of the client link (DataMan's SocketConnection, public here because the public
    /// Session holds one): the callbacks a session hooks and the receive state the link keeps.
    /// </summary>
    public abstract class SocketConnection
    {
        public delegate void SocketEventSink(StateObject state);
        public event SocketEventSink Connect_Callback;
        public event SocketEventSink Disconnect_Callback;
        public event SocketEventSink Response_Callback;
        public event SocketEventSink Event_Callback;
        public event SocketEventSink Media_Callback;
        protected Socket _socket;
        protected Packet<VNP_HEADER> _packet;
        protected bool _packetComplete = true;
        protected byte[] _buf = new byte[8192];

        public bool IsConnection
        {
            // A link with no socket counts as not connected.
            get { return _socket == null ? false : _socket.Connected; }
        }

        public abstract void Connect(string address, int port);
        public abstract void Disconnect();
        public abstract void Disconnect(Description description);

        public abstract void BeginSend<T>(T packetHeader);
        public abstract void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody);
        public abstract void BeginSend<T1, T2>(T1 packetHeader, T2 packetBody, byte[] extendedData);
        protected abstract void BeginReceive(int size);
        public abstract void OnThread();

        /// <summary>
        /// Does nothing here; derived links may override it.
        /// </summary>
        public virtual void StartReceiveSearch()
        {
        }

        public virtual void EndReceiveSearch()
        {
        }

        /// <summary>
        /// With no handler subscribed, the link disconnects instead of silently dropping the state.
        /// The four Fire methods below follow the same rule.
        /// </summary>
        protected void FireConnect_Callback(StateObject state)
        {
            if (Connect_Callback != null) Connect_Callback(state);
            else Disconnect();
        }

        protected void FireDisconnect_Callback(StateObject state)
        {
            if (Disconnect_Callback != null) Disconnect_Callback(state);
            else Disconnect();
        }

        protected void FireResponse_Callback(StateObject state)
        {
            if (Response_Callback != null) Response_Callback(state);
            else Disconnect();
        }

        protected void FireEvent_Callback(StateObject state)
        {
            if (Event_Callback != null) Event_Callback(state);
            else Disconnect();
        }

        protected void FireMedia_Callback(StateObject state)
        {
            if (Media_Callback != null) Media_Callback(state);
            else Disconnect();
        }
    }
}
