using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NetServerLib;
using Xunit;

namespace CommonLibTests
{
    /// <summary>
    /// A session type shaped like the servers' ones (016/021/022): frames are a 4-byte
    /// little-endian total length followed by the body; every frame is answered with "OK:" + body
    /// in the same framing.
    /// </summary>
    public class EchoSession : BaseSession
    {
        public EchoSession(Socket sock) : base(sock) { }

        /// <summary>
        /// The length is unknown until 4 bytes are in. It counts the header too, so "hi" is 6
        /// bytes.
        /// </summary>
        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.RecvLength < 4)
                return false;
            packet.PacketLength = BitConverter.ToInt32(packet.Buffer, 0);
            // True once the whole frame has arrived. A frame of 6 needs RecvLength >= 6.
            return packet.RecvLength >= packet.PacketLength;
        }

        public override void OnReceived(RecvPacket packet)
        {
            // Skips the 4-byte header. The body is the remaining PacketLength - 4 bytes.
            string body = Encoding.ASCII.GetString(packet.Buffer, 4, packet.PacketLength - 4);
            Send(new SendPacket(m_Sock, NetServerTests.Frame("OK:" + body)));
        }

        public override void OnConnected(int nErrCode, object state) { }
        public override void OnDisConnected() { }
        public override void OnSent(SendPacket packet) { }
        public override void OnBlockSendBuffer() { }
    }

    public class EchoAcceptor : BaseAcceptor
    {
        public EchoAcceptor(string strListenAddress, int nPort)
            : base(typeof(EchoSession), PROTOCOL_TYPE.TCP, strListenAddress, nPort) { }

        protected override void OnAccepted(AcceptInfo Info)
        {
            EchoSession session = new EchoSession(Info.m_Sock);
            // AddSession makes the session visible to GetSessionListWithType, which the first test
            // counts on.
            AddSession(session);
            session.OnAccepted();
        }
    }

    public class NetServerTests
    {
        /// <summary>
        /// The header holds the whole frame length, header included. For "hello" it is 9, written
        /// 09 00 00 00. BitConverter uses host byte order, so this is little-endian only on
        /// little-endian hosts.
        /// </summary>
        public static byte[] Frame(string body)
        {
            byte[] data = Encoding.ASCII.GetBytes(body);
            byte[] frame = new byte[4 + data.Length];
            BitConverter.GetBytes(frame.Length).CopyTo(frame, 0);
            data.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>
        /// Asks the OS for a free port and releases it for the server to bind.
        /// </summary>
        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string ReadFrame(NetworkStream stream)
        {
            byte[] head = ReadExactly(stream, 4);
            // The length includes its own 4 bytes, so the body is 4 fewer.
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(head, 0) - 4);
            return Encoding.ASCII.GetString(body);
        }

        private static byte[] ReadExactly(NetworkStream stream, int n)
        {
            byte[] buf = new byte[n];
            int got = 0;
            // Read may return fewer bytes than asked. 0 means the peer closed, which ends the test
            // instead of looping.
            while (got < n)
            {
                int r = stream.Read(buf, got, n - got);
                if (r <= 0) throw new Exception("connection closed");
                got += r;
            }
            return buf;
        }

        private static NetServerMan StartServer(int port)
        {
            NetServerMan man = new NetServerMan();
            man.AddAcceptor(new EchoAcceptor("127.0.0.1", port));
            man.Start();
            return man;
        }

        [Fact]
        public void AcceptsReceivesAFrameAndAnswers()
        {
            int port = FreePort();
            NetServerMan man = StartServer(port);
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    // A missing answer fails after 10 s instead of hanging the test.
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();
                    byte[] frame = Frame("hello");
                    stream.Write(frame, 0, frame.Length);

                    Assert.Equal("OK:hello", ReadFrame(stream));
                    Assert.Single(man.GetSessionListWithType(typeof(EchoSession)));
                }
            }
            finally
            {
                // Stop in finally, so a failed assert does not leave the listener holding the
                // port.
                man.Stop();
            }
        }

        [Fact]
        public void FramesSplitOrJoinedOnTheWireAreEachDeliveredOnce()
        {
            int port = FreePort();
            NetServerMan man = StartServer(port);
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    // NoDelay plus the 100 ms pause let the first 3 bytes arrive alone.
                    // IsDoneRecvPacket then sees fewer than 4 bytes and must wait.
                    client.NoDelay = true;
                    client.ReceiveTimeout = 10000;
                    NetworkStream stream = client.GetStream();

                    // two frames in one write, then a third cut in two writes
                    List<byte> joined = new List<byte>(Frame("one"));
                    joined.AddRange(Frame("two"));
                    stream.Write(joined.ToArray(), 0, joined.Count);
                    byte[] third = Frame("three");
                    stream.Write(third, 0, 3);
                    stream.Flush();
                    System.Threading.Thread.Sleep(100);
                    stream.Write(third, 3, third.Length - 3);

                    Assert.Equal("OK:one", ReadFrame(stream));
                    Assert.Equal("OK:two", ReadFrame(stream));
                    Assert.Equal("OK:three", ReadFrame(stream));
                }
            }
            finally
            {
                man.Stop();
            }
        }
    }
}
