using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CommonLib;
using NiwLib.NiwInfo;
using Xunit;

namespace CommonLibTests
{
    /// <summary>
    /// The clock routines ask the NTP server named in the setting Common/NTPServer; here a small
    /// SNTP responder on 127.0.0.1:123 plays that server.
    /// </summary>
    public class NtpTimeTests
    {
        /// <summary>
        /// Answers one request with a reply whose transmit timestamp is tServer (UTC), in the given
        /// mode (4 = server).
        /// </summary>
        private static Thread StartResponder(UdpClient server, DateTime tServer, int nMode)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] request = server.Receive(ref remote);
                    byte[] reply = new byte[48];
                    reply[0] = (byte)((3 << 3) | nMode);  // version 3, mode
                    reply[1] = 1;                         // stratum 1
                    // originate = the client's transmit timestamp
                    Buffer.BlockCopy(request, 40, reply, 24, 8);
                    WriteTimestamp(reply, 32, tServer);
                    WriteTimestamp(reply, 40, tServer);
                    server.Send(reply, reply.Length, remote);
                }
                catch (SocketException)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private static void WriteTimestamp(byte[] buf, int offset, DateTime tUtc)
        {
            TimeSpan span = tUtc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            ulong seconds = (ulong)Math.Floor(span.TotalSeconds);
            ulong fraction = (ulong)((span.TotalSeconds - seconds) * 4294967296.0);
            for (int i = 0; i < 4; i++)
            {
                buf[offset + i] = (byte)(seconds >> (24 - 8 * i));
                buf[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }

        private static UdpClient OpenServer()
        {
            NiwInfoManager.IniWriteValue(NiwInfoManager.CommonSession, "NTPServer", "127.0.0.1");
            return new UdpClient(new IPEndPoint(IPAddress.Loopback, 123));
        }

        [Fact]
        public void GetsTheServerTimeFromTheServerInTheSetting()
        {
            DateTime tServer = new DateTime(2019, 3, 14, 15, 9, 26, 500, DateTimeKind.Utc);
            using (UdpClient server = OpenServer())
            {
                Thread responder = StartResponder(server, tServer, 4);

                DateTime tGot = _SystemInfo.GetNTPServerTime();

                responder.Join();
                // The routine gives the server's UTC time shifted by the local UTC offset.
                DateTime tExpected = tServer + TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                Assert.Equal(tExpected.Ticks, tGot.Ticks);
            }
        }

        [Fact]
        public void AReplyNotFromAServerIsNotTaken()
        {
            DateTime tServer = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            using (UdpClient server = OpenServer())
            {
                // mode 3 is a client packet, not a server reply
                Thread responder = StartResponder(server, tServer, 3);

                DateTime tGot = _SystemInfo.GetNTPServerTime();

                responder.Join();
                Assert.NotEqual(2001, tGot.Year);
            }
        }
    }
}
