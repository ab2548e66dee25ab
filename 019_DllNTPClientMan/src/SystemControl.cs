/*
 * Sets the Windows local clock, either from fields given by the system manager or by an SNTP query
 * over UDP port 123. Request decides the mode, stores the server address and copy of the request,
 * and arms or stops a periodic timer. Connect starts an asynchronous DNS lookup whose callback
 * sends one 48-byte packet, waits up to 3 seconds for a matching reply, converts its timestamp and
 * calls SetLocalTime. Network failures are reported back to the stored requestor through
 * OnResponse.
 */
using System;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using CommonLib;
using CommonLib.Control;
using CommonLib.DebugDefineInfo;
using CommonLib.IManager;
using CommonLib.Message;
using CommonLib.Units;
using CommonLib.Units.Ability;


namespace DllNTPClientMan
{
    public sealed class SystemControl
    {
        /// <summary>
        /// Milliseconds per second; scales the cycle, given in seconds, into timer milliseconds.
        /// </summary>
        private const int m_Second = 1000;
        private const byte SNTPDataLength = 48; 
        /// <summary>
        /// Shared buffer: holds the outgoing request, then is overwritten with the accepted reply
        /// so GetMilliSeconds can read it.
        /// </summary>
        byte[] SNTPData = new byte[SNTPDataLength];
        private static NTPClientInputSink m_IntpSysManSink;
        /// <summary>
        /// Created with no due time, so it stays idle until Request calls Change; Change(-1, -1)
        /// stops it again.
        /// </summary>
        private System.Threading.Timer NTPCliTimer = null;
        private int CycleTime;

        /// <summary>
        /// Field order and 16-bit width match the Win32 SYSTEMTIME layout that SetLocalTime reads,
        /// so fields must not be reordered.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public short m_Year;
            public short m_Month;
            public short m_DayOfWeek;
            public short m_Day;
            public short m_Hour;
            public short m_Minute;
            public short m_Second;
            public short m_Milliseconds;
        }
        /// <summary>
        /// Reused by the manual path and the network path; each fills the fields it needs before
        /// calling SetLocalTime.
        /// </summary>
        private SYSTEMTIME m_SystemTime;
        [DllImport("kernel32.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        public SystemControl(NTPClientInputSink m_SysManSink)
        {
            m_IntpSysManSink = m_SysManSink;
            NTPCliTimer = new System.Threading.Timer(OnCheckStatus);
            m_SystemTime = new SYSTEMTIME();
        }

        /// <summary>
        /// Runs on a thread-pool thread at each timer tick and resyncs against the last address
        /// stored in ServerIPData.
        /// </summary>
        void OnCheckStatus(object stateInfo)
        { 
            Connect(ServerIPData);
        }

        /// <summary>
        /// Sends the error code back to whoever issued the last stored request; with no stored
        /// request it does nothing and returns OK.
        /// </summary>
        CommonLib.RET_TYPE OnResponse(CommonLib.RES_CODE ErrorCode)
        {
            if (m_ReqObject != null)
            {
                m_ReqObject.m_nResCode = ErrorCode;
                CommonLib.MAN_TYPE nManType = 0;
                uint pID = 0;
                // Pops the requestor's manager type; only the system manager is routed, through
                // the sink, and any other type returns FAIL.
                if (m_ReqObject.PopRequestor(ref nManType, ref pID) > -1)
                {
                    switch (nManType)
                    {
                        case CommonLib.MAN_TYPE.MAN_SYSTEM:
                            {
                                if (m_IntpSysManSink.OnResponse(m_ReqObject) == -1)
                                    return RET_TYPE.FAIL;
                                break;
                            }
                        default:
                            {
                                return RET_TYPE.FAIL;
                            }
                    }
                }
                return RET_TYPE.OK;
            }
            return RET_TYPE.OK;
        }

        /// <summary>
        /// Static copy of the latest accepted request, kept so an error found later in the DNS or
        /// socket callback can still be answered.
        /// </summary>
        private static RequestObj m_ReqObject = null;

        public void Request(RequestObj reqObj)
        {
            if (reqObj.m_nCommand == CommonLib.REQ_TYPE.NETWORK_SET && reqObj.m_nSubCommand == CommonLib.SUB_REQ_TYPE.REMOTE_DO_NTP_SEVRER || reqObj.m_nSubCommand == SUB_REQ_TYPE.NTP_BAK)
            {
                // The first data item must be a StorageServer; anything else makes as yields null
                // and the request is ignored.
                StorageServer m_General = reqObj.m_lstData[0] as StorageServer;

                if (m_General != null)
                {
                    // A copy is stored because the reply is sent asynchronously, after this call
                    // has returned.
                    m_ReqObject = reqObj.Copy();

                    CommonLib.NTP_SET_MODE m_Mode = m_General.m_NTPInfo.m_nSetMode;
 
                    // A backup request in a network mode only reschedules and resyncs when a
                    // schedule is enabled, and never reaches the switch below.
                    if (reqObj.m_nSubCommand == SUB_REQ_TYPE.NTP_BAK && m_Mode != NTP_SET_MODE.TIME_SERVER_MANUAL)
                    {
                        if (m_General.m_NTPInfo.m_nUseSchedule == 1)
                        {
                            CycleTime = m_General.m_NTPInfo.m_nCycle;

                            // Due time and period are both one cycle; a cycle of 600 fires first
                            // after 600000 ms and then every 600000 ms.
                            NTPCliTimer.Change(CycleTime * m_Second, CycleTime * m_Second);
                            ServerIPData = m_General.m_NTPInfo.m_strAddress;
                            NVRUtil.OutputDebugString(1, this, "1. Change Time");
                            Connect(m_General.m_NTPInfo.m_strAddress);
                        }
                        return;
                    }
                    switch (m_Mode)
                    {
                        case CommonLib.NTP_SET_MODE.TIME_SERVER_MANUAL:
                            //Type : Manual
                            {
                                // Only date and time-of-day fields are copied; day of week and
                                // milliseconds keep whatever the struct last held.
                                m_SystemTime.m_Year = (short)m_General.m_NTPInfo.m_nYear;
                                m_SystemTime.m_Month = (short)m_General.m_NTPInfo.m_nMonth;
                                m_SystemTime.m_Day = (short)m_General.m_NTPInfo.m_nDay;
                                m_SystemTime.m_Hour = (short)m_General.m_NTPInfo.m_nHour;
                                m_SystemTime.m_Minute = (short)m_General.m_NTPInfo.m_nMinute;
                                m_SystemTime.m_Second = (short)m_General.m_NTPInfo.m_nSecond;
                                SetLocalTime(ref m_SystemTime);
                                // Manual time turns periodic sync off.
                                NTPCliTimer.Change(-1, -1);

                            }
                            break;
                        case CommonLib.NTP_SET_MODE.TIME_SERVER_AUTO:
                            {
                                // Auto mode syncs at once and then, if scheduled, repeats every
                                // cycle; without a schedule the timer is stopped.
                                Connect(m_General.m_NTPInfo.m_strAddress);
                                ServerIPData = m_General.m_NTPInfo.m_strAddress;
                                if (m_General.m_NTPInfo.m_nUseSchedule == 1)
                                {
                                    CycleTime = m_General.m_NTPInfo.m_nCycle;
                                    NTPCliTimer.Change(CycleTime * m_Second, CycleTime * m_Second);

                                }
                                else
                                {
                                    CycleTime = 0;
                                    NTPCliTimer.Change(-1, -1);

                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the reply's timestamp into local wall-clock time: NTP counts from 1900-01-01 UTC,
        /// and the zone's current offset is added.
        /// </summary>
        DateTime LocalClockOffset
        {
            get
            {
                ulong milliseconds = GetMilliSeconds();

                TimeSpan timeSpan = TimeSpan.FromMilliseconds(milliseconds);
                DateTime dateTime = new DateTime(1900, 1, 1);
                dateTime += timeSpan;

                // Offset for the present moment, so in a UTC+9 zone a 03:00 UTC reply becomes
                // 12:00 local.
                TimeSpan offsetAmount = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                DateTime networkdateTime = (dateTime + offsetAmount);

                return networkdateTime;
            }
        }

        /// <summary>
        /// Reads the 64-bit timestamp at offset 32 of the reply, the server's receive time, as
        /// big-endian seconds plus a 32-bit binary fraction.
        /// </summary>
        ulong GetMilliSeconds()
        {
            ulong intpart = 0, fractpart = 0;

            // Big-endian assembly: bytes 00 00 01 00 give 256 seconds, so intpart*1000 is 256000
            // ms.
            for (int i = 0; i <= 3; i++)
                intpart = 256 * intpart + SNTPData[32 + i];

            for (int i = 4; i <= 7; i++)
                fractpart = 256 * fractpart + SNTPData[32 + i];
            // The fraction is in units of 2^-32 s; 0x40000000*1000/2^32 adds 250 ms, and the
            // product fits easily in ulong.
            ulong milliseconds = (intpart * 1000 + fractpart * 1000 / 0x100000000L);

            return milliseconds;
        }

        /// <summary>
        /// Accepts a packet only if it is a full 48 bytes, comes from the queried address and port,
        /// and is a real answer to this request.
        /// </summary>
        private static bool IsValidReply(byte[] reply, int length, EndPoint from, IPEndPoint server, byte[] originate)
        {
            IPEndPoint source = from as IPEndPoint;
            if (length < SNTPDataLength || source == null)
                return false;
            if (!source.Address.Equals(server.Address) || source.Port != server.Port)
                return false;
            // Low three bits of byte 0 are the SNTP mode; 4 means a server reply.
            if ((reply[0] & 0x07) != 4)
                return false;
            // Byte 1 is the stratum; only 1 to 15 are synchronized servers, so 0 and 16 or above
            // are rejected.
            if (reply[1] < 1 || reply[1] > 15)
                return false;
            bool transmitSet = false;
            // The reply's originate field (bytes 24 to 31) must echo the random bytes sent, and
            // its transmit field (40 to 47) must not be all zero.
            for (int i = 0; i < 8; i++)
            {
                if (reply[24 + i] != originate[i])
                    return false;
                if (reply[40 + i] != 0)
                    transmitSet = true;
            }
            return transmitSet;
        }

        private int invokeCounter = 0;
        private string ServerIPData;

        public void Connect(string TimeServer)
        {
            try
            {
                AsyncCallback callback = new AsyncCallback(ProcessDnsInformation);
                // Counts lookups in flight; the DNS callback lowers it again in its finally block.
                Interlocked.Increment(ref invokeCounter);
                Dns.BeginGetHostEntry(TimeServer, callback, TimeServer);

            }
            catch (Exception Ex)
            {
                NVRUtil.OutputDebugString(
                    "Connect() IP : " + TimeServer + "Error : " + Ex.Message);
            }

        }

        /// <summary>
        /// DNS callback: builds the endpoint, does one request and reply exchange, and sets the
        /// clock; every failure path ends in OnResponse.
        /// </summary>
        void ProcessDnsInformation(IAsyncResult result)
        {
            ArrayList Resolver = new ArrayList();
            Socket sckTime = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            string TimeServer = (string)result.AsyncState;

            try
            {
                IPAddress TimeServerAddress;
                IPEndPoint EPhost;
                // A literal IP skips EndGetHostEntry; for a name, a failed lookup throws
                // SocketException there, handled below as host not found.
                if (IPAddress.TryParse(TimeServer, out TimeServerAddress))
                {
                    Resolver.Add(TimeServerAddress.ToString());
                    EPhost = new IPEndPoint(TimeServerAddress, 123);

                }
                else
                {
                    IPHostEntry IPHosts = Dns.EndGetHostEntry(result);
                    Resolver.Add(IPHosts);

                    // Only the first resolved address is tried.
                    EPhost = new IPEndPoint(IPHosts.AddressList[0], 123);

                }
                sckTime.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 3000);
                // Byte 0 sets mode 3 (client) in its low three bits; the rest of the packet is
                // zeroed.
                SNTPData[0] = 0x0B;
                for (int i = 1; i < 48; SNTPData[i] = 0, i++) ;

                // Random bytes put in the transmit field act as a nonce the server must echo, so
                // stray or late packets are not mistaken for the answer.
                byte[] originate = new byte[8];
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(originate);
                }
                Buffer.BlockCopy(originate, 0, SNTPData, 40, originate.Length);

                sckTime.SendTo(SNTPData, SNTPData.Length, SocketFlags.None, EPhost);

                byte[] reply = new byte[SNTPDataLength];
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(3000);
                // Bad packets are dropped and the wait goes on; a ReceiveFrom time-out throws
                // SocketException 10060 and leaves the loop.
                while (true)
                {
                    IPEndPoint ipEndPoint = new IPEndPoint(EPhost.Address, 123);
                    EndPoint tmpEndPoint = (EndPoint)ipEndPoint;
                    int received = sckTime.ReceiveFrom(reply, ref tmpEndPoint);
                    if (IsValidReply(reply, received, tmpEndPoint, EPhost, originate))
                        break;
                    // The time-out is cut to what is left of the 3-second window; a bad packet at
                    // 1200 ms leaves 1800 ms for the next read.
                    int remaining = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (remaining <= 0)
                        throw new SocketException(10060);
                    sckTime.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, remaining);
                }
                // Only a validated reply replaces SNTPData, because LocalClockOffset reads its
                // timestamp from there.
                Buffer.BlockCopy(reply, 0, SNTPData, 0, SNTPDataLength);

                DateTime systemTime = LocalClockOffset;
                
                m_SystemTime.m_Year = (short)systemTime.Year;
                m_SystemTime.m_Month = (short)systemTime.Month;
                m_SystemTime.m_DayOfWeek = (short)systemTime.DayOfWeek;
                m_SystemTime.m_Day = (short)systemTime.Day;
                m_SystemTime.m_Hour = (short)systemTime.Hour;
                m_SystemTime.m_Minute = (short)systemTime.Minute;
                m_SystemTime.m_Second = (short)systemTime.Second;
                m_SystemTime.m_Milliseconds = (short)systemTime.Millisecond;
                // Success sends no response to the requestor; only the error paths below call
                // OnResponse.
                SetLocalTime(ref m_SystemTime);
            }
            catch (SocketException Ex)
            {
                // 10060 means timed out and 11001 means host not found. Other socket errors are
                // reported as a time-out.
                if (Ex.ErrorCode == 10060)
                {
                    //Error 에러 발생
                    OnResponse(RES_CODE.ERR_NTP_TIME_OUT);
                }
                else if (Ex.ErrorCode == 11001)
                {
                    OnResponse(RES_CODE.ERR_INCORRECT_NTP_ADDRESS);
                }
                else
                {
                    OnResponse(RES_CODE.ERR_NTP_TIME_OUT);
                }
            }
            catch (ArgumentNullException)
            {
                // A null argument along the way is reported as a time-out too.
                OnResponse(RES_CODE.ERR_NTP_TIME_OUT);
            }
            finally
            {
                // Runs on every path, so the socket is closed and the counter lowered whether the
                // sync worked or not.
                sckTime.Close();
                Interlocked.Decrement(ref invokeCounter);
            }


        }
    }
}
