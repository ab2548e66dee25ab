using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using DllNTPClientMan;
using DllStrgSystemMan;
using Xunit;

namespace Storage.Tests
{
    /// <summary>
    /// Time requests of the storage against an SNTP responder on 127.0.0.1:123 (one test at a
    /// time: they share the port).
    /// </summary>
    public class NtpClientTests
    {
        /// <summary>
        /// A fixed UTC instant, so the reported time can be compared exactly.
        /// </summary>
        static readonly DateTime ServerTime = new DateTime(2021, 6, 15, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Answers one SNTP request as a stratum-1 server with ServerTime; with bAnswer false it
        /// takes the request and stays silent.
        /// </summary>
        static Thread StartResponder(UdpClient udp, bool bAnswer)
        {
            Thread t = new Thread(() =>
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                // Blocks for exactly one datagram. The thread then ends, which is how the time-out
                // test knows a query arrived.
                byte[] req = udp.Receive(ref from);
                if (!bAnswer)
                    return;
                // An SNTP packet is 48 bytes. Unset fields stay zero, including the fraction of
                // the transmit time.
                byte[] reply = new byte[48];
                reply[0] = 0x24;            // LI 0, version 4, mode 4 (server)
                reply[1] = 1;               // stratum 1
                Buffer.BlockCopy(req, 40, reply, 24, 8);    // originate = the client's transmit stamp
                // Seconds since the NTP epoch of 1900: 3832747200 for ServerTime, which fits the
                // 32-bit field (below 4294967296).
                ulong seconds = (ulong)(ServerTime - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                // Written big-endian into the transmit timestamp at offset 40, most significant
                // byte first.
                for (int i = 0; i < 4; i++)
                    reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
                udp.Send(reply, reply.Length, from);
            });
            // A background thread cannot keep the test process alive if no request ever comes.
            t.IsBackground = true;
            t.Start();
            return t;
        }

        class TestInput : IManInput
        {
            public RequestObj Response;
            public readonly ManualResetEvent Done = new ManualResetEvent(false);

            public TestInput(MAN_TYPE nManType, MAN_TYPE nDestManType)
            {
                m_nManType = nManType;
                m_nDestManType = nDestManType;
            }

            public override int OnResponse(RequestObj ResObj)
            {
                Response = ResObj;
                Done.Set();
                return 0;
            }
        }

        [Fact]
        public void TimeRequestReportsTheServerTime()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)))
            {
                StartResponder(udp, true);

                TestInput input = new TestInput(MAN_TYPE.LCD_MAN, MAN_TYPE.MAN_STORAGE_SYSTEM);
                StrgSystemMan.GetInstance().AcceptInput(input);

                SystemTimeServer sysTime = new SystemTimeServer();
                sysTime.m_strURL = "127.0.0.1";
                RequestObj req = new RequestObj();
                req.m_nCommand = REQ_TYPE.SEARCH_TIME_SERVER;
                req.m_lstData.Add(sysTime);
                req.PushRequestor(MAN_TYPE.LCD_MAN, 1);
                input.Request(req);

                // Bounded at 30 s, so a request that is never answered fails the test rather than
                // hanging it.
                Assert.True(input.Done.WaitOne(30000));
                DateTime reported = ((SystemTimeServer)input.Response.m_lstData[0]).m_tDateTime;
                // Reported as local time.
                Assert.Equal(ServerTime, reported - TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now));
            }
        }

        [Fact]
        public void UnansweredTimeServerReportsTimeOut()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 123)))
            {
                Thread responder = StartResponder(udp, false);

                TestInput input = new TestInput(MAN_TYPE.MAN_SYSTEM, MAN_TYPE.MAN_NTPCLIENT);
                NTPClientManager.GetInstance().AcceptInput(input);

                StorageServer storage = new StorageServer();
                storage.m_NTPInfo.m_nSetMode = NTP_SET_MODE.TIME_SERVER_AUTO;
                storage.m_NTPInfo.m_strAddress = "127.0.0.1";
                RequestObj req = new RequestObj();
                req.m_nCommand = REQ_TYPE.NETWORK_SET;
                req.m_nSubCommand = SUB_REQ_TYPE.REMOTE_DO_NTP_SEVRER;
                req.m_lstData.Add(storage);
                req.PushRequestor(MAN_TYPE.MAN_SYSTEM, 1);
                input.Request(req);

                Assert.True(input.Done.WaitOne(30000));
                Assert.False(responder.IsAlive);        // the query reached 127.0.0.1:123
                Assert.Equal(RES_CODE.ERR_NTP_TIME_OUT, input.Response.m_nResCode);
            }
        }
    }
}
