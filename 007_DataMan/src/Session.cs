using DataMan.EventArgs;
using DataMan.Network;

namespace DataMan
{
    // Session and MediaSession as 008_DataMan/src/Session.cs has them (that file also holds a
    // binary-protocol StorageMediaSession, so it is not built whole).

    /// <summary>A connection to one server port: address, port, the server's session id and the socket.</summary>
    abstract class Session
    {
        protected SocketConnection _socketConnection = null;

        public string Address { get; set; }
        public int Port { get; set; }
        public ushort SessionID { get; set; }

        public Session(string address, int port)
        {
            Address = address;
            Port = port;
        }
    }

    /// <summary>A media connection: reports its results and hands complete frames on.</summary>
    abstract class MediaSession : Session
    {
        public MediaSession(string address, int port) : base(address, port) { }

        public delegate void DeviceEventSink(DeviceEventArgs e);
        public delegate int MediaEventSink(MediaEventArgs e);

        public event DeviceEventSink Response;
        public event MediaEventSink Video;
        public event MediaEventSink Audio;

        protected void FireResponse(DeviceEventArgs e)
        {
            if (Response != null)
            {
                Response(e);
            }
        }

        protected int FireVideo(MediaStream mediaStream)
        {
            if (Video != null)
            {
                return Video(new MediaEventArgs() { MediaStream = mediaStream });
            }

            return -1;
        }

        protected void FireAudio(MediaStream mediaStream)
        {
            if (Audio != null)
            {
                Audio(new MediaEventArgs() { MediaStream = mediaStream });
            }
        }
    }
}
