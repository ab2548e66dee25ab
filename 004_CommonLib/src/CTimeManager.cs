using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Microsoft.Win32;

namespace CommonLib
{
    public partial class CTimeManager
    {
        // SYSTEMTIME
        [StructLayout(LayoutKind.Sequential)]
        public class SYSTEMTIME
        {
            /// <summary>
            /// Field order and the eight 16-bit members match the Win32 SYSTEMTIME layout, so
            /// reordering them breaks every marshalled call.
            /// </summary>
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }

        // TZI
        [StructLayout(LayoutKind.Sequential)]
        public class TZI
        {
            /// <summary>
            /// The first twelve bytes of a registry "Tzi" value are three Int32 biases in this
            /// order, followed by two 16-byte SYSTEMTIMEs.
            /// </summary>
            public Int32 bias;
            public Int32 standardBias;
            public Int32 daylightBias;

            public readonly SYSTEMTIME standardDate = new SYSTEMTIME();
            public readonly SYSTEMTIME daylightDate = new SYSTEMTIME();
        }

        // TIME_ZONE_INFORMATION
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class TIME_ZONE_INFORMATION
        {
            /// <summary>
            /// Sequential layout with fixed 32-character name buffers must match Win32
            /// TIME_ZONE_INFORMATION, or SetTimeZoneInformation reads shifted fields.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public int Bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string StandardName;
            /// <summary>
            /// Readonly only fixes the reference; MakeSystemTime fills this instance's fields in
            /// place.
            /// </summary>
            public readonly SYSTEMTIME StandardDate = new SYSTEMTIME();
            [MarshalAs(UnmanagedType.I4)]
            public int StandardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DaylightName;
            public readonly SYSTEMTIME DaylightDate = new SYSTEMTIME();
            [MarshalAs(UnmanagedType.I4)]
            public int DaylightBias;
        }

        // TimeZoneStruct
        [StructLayout(LayoutKind.Sequential)]
        public class TimeZoneStruct
        {
            /// <summary>
            /// The registry subkey name under the Time Zones key, used as the zone identifier.
            /// </summary>
            public string szZoneID;
            public string szDisplayName;
            /// <summary>
            /// Created per entry by GetTimezoneList; a zone with no readable "Tzi" value keeps
            /// zeroed biases and dates.
            /// </summary>
            public TIME_ZONE_INFORMATION tzi;
        }
    }
}
	
namespace CommonLib
{
	/// <summary>
	/// CCTimeManager 클래스의 기능을 요약하여 설명합니다.
	/// 시간관련 기능만을 구현하는 클래스입니다.
	/// </summary>
	public partial class CTimeManager : IDisposable
	{
		/// <summary>
		///  원격 시간 서버의 URL 주소
		///  ex) time.cornell.edu
		/// </summary>
		private string	m_szTimeServer;											// Time Server URL
        /// <summary>
        /// Local time at which the last valid reply arrived; it is set only after IsResponseValid
        /// accepts the packet.
        /// </summary>
        private DateTime m_dtReceptionTimestamp;
        /// <summary>
        /// An NTP packet without extension fields is 48 bytes; every offset read below assumes at
        /// least that size.
        /// </summary>
        private	byte[] m_aryNTPData;                                            // Response Data Buffer
        /// <summary>
        /// Kept sorted by the UTC offset in the display name; SetTimezone indexes into this list,
        /// so it must be filled before SetTimezone is called.
        /// </summary>
        private List<TimeZoneStruct> m_lstTimeZone;
        [DllImport("kernel32.dll")]
        public static extern UInt32 SetSystemTime(SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern Int32 SetTimeZoneInformation(TIME_ZONE_INFORMATION tzi);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern Int32 GetTimeZoneInformation(TIME_ZONE_INFORMATION tzi);

        /// <summary>
        /// 생성자
        /// </summary>
        public CTimeManager(string szServerName)
        {
            // Initialize internal parameters.
            m_szTimeServer = szServerName;
            m_aryNTPData = new byte[48];
            m_lstTimeZone = new List<TimeZoneStruct>();
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public CTimeManager()
		{
			// The server comes from the setting "NTPServer" (section Common); without one, the
			// public Windows time server.
			m_szTimeServer = NiwLib.NiwInfo.NiwInfoManager.IniReadValue(NiwLib.NiwInfo.NiwInfoManager.CommonSession, "NTPServer");
			if (m_szTimeServer == "")
				m_szTimeServer = "time.windows.com";
			m_aryNTPData = new byte[48];
            m_lstTimeZone = new List<TimeZoneStruct>();
		}

        private void uw()
        {
            return;
        }

        /// <summary>
        /// 현재 OS의 시간을 설정한다.
        /// </summary>
        /// 
        public void SetCurrentTime(DateTime dtTime)
        {
            // SetSystemTime expects UTC, so a local DateTime is converted first; a value of kind
            // Utc passes through unchanged.
            dtTime = dtTime.ToUniversalTime();
            SYSTEMTIME newTimeSet = new SYSTEMTIME();

            newTimeSet.wYear = (UInt16)dtTime.Year;
            newTimeSet.wMonth = (UInt16)dtTime.Month;
            newTimeSet.wDay = (UInt16)dtTime.Day;
            newTimeSet.wHour = (UInt16)dtTime.Hour;
            newTimeSet.wMinute = (UInt16)dtTime.Minute;
            newTimeSet.wSecond = (UInt16)dtTime.Second;
            newTimeSet.wDayOfWeek = (UInt16)dtTime.DayOfWeek;
            // Sub-second precision is dropped, so the clock is set to a whole second.
            newTimeSet.wMilliseconds = 0;

            // The return value is discarded, so a caller cannot tell whether the clock was
            // changed; changing it normally requires the system-time privilege.
            SetSystemTime(newTimeSet);
        }

		/// <summary>
		/// 설정된 NTP Server의 값을 이용해서 Server IP를 설정한다.
		/// </summary>
		public void SetTimeServerURL(string szServerName)
		{
			m_szTimeServer = szServerName;
		}

		/// <summary>
		/// NTP Server의 값을 이용해서 시간을 설정한다.
		/// </summary>
		public int SetCurrentTimeFromNTP()
		{
            // ConnectNTPServer returns 0 on success and 1 on any failure; only on 0 does the
            // buffer hold a validated reply.
            int retVal = ConnectNTPServer();

            if (retVal == 0)
            {
                // Bytes 40 to 47 hold the server's transmit timestamp, the latest moment in the
                // reply.
                DateTime dtTime = this.ComputeDate(this.GetMilliSeconds(40));
                TimeSpan offset;

                DateTime t = DateTime.Now;
                offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
                // The UTC offset is added to get local time, and SetCurrentTime converts it back
                // to UTC, so the two conversions cancel apart from DST edge cases.
                dtTime = dtTime + offset;

                this.SetCurrentTime(dtTime);
            }

            return retVal;
		}

        public DateTime GetNTPServerTime()
        {
            DateTime dtTime;
            if (ConnectNTPServer() == 0)
            {
                dtTime = this.ComputeDate(this.GetMilliSeconds(40));
                TimeSpan offset;

                DateTime t = DateTime.Now;
                offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
                dtTime = dtTime + offset;
            }
            else
            {
                // On any failure the local clock is returned instead, so a caller cannot tell a
                // server time from a fallback by the value alone.
                dtTime = DateTime.Now;
            }

            return dtTime;
        }

        public void InitialTimezone()
        {
            // The caller-side list is thrown away; only m_lstTimeZone keeps the result.
            List<TimeZoneStruct> lstTimeZone = new List<TimeZoneStruct>();

            this.GetTimezoneList(lstTimeZone);
        }

        public void GetTimezoneList(List<TimeZoneStruct> lstTimeZone)
        {
            // Both lists are cleared first, so calling this again rebuilds them rather than
            // appending duplicates.
            m_lstTimeZone.Clear();
            lstTimeZone.Clear();

            // Returns null when the key is missing, in which case both lists stay empty.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones");

            if (rk != null)
            {
                string[] subkeys = rk.GetSubKeyNames();

                for (int i = 0; i < subkeys.Length; ++i)
                {
                    string zoneKeyName = subkeys[i];

                    TimeZoneStruct zoneInfo = new TimeZoneStruct();
                    zoneInfo.tzi = new TIME_ZONE_INFORMATION();

                    zoneInfo.szZoneID = zoneKeyName;

                    RegistryKey zoneKey = rk.OpenSubKey(zoneKeyName);

                    if (zoneKey != null)
                    {
                        // A missing "Display", "Dlt" or "Std" value leaves the corresponding field
                        // null.
                        zoneInfo.szDisplayName = (string)zoneKey.GetValue("Display");

                        zoneInfo.tzi.DaylightName = (string)zoneKey.GetValue("Dlt");
                        zoneInfo.tzi.StandardName = (string)zoneKey.GetValue("Std");

                        byte[] timeInfo = (byte[])zoneKey.GetValue("Tzi");

                        byte[] onebyte = new byte[16];
                        // Only the 44-byte layout is parsed: 3 × 4 bytes of bias, then two 16-byte
                        // SYSTEMTIMEs (12 + 16 + 16 = 44). A value of any other length leaves
                        // zeros.
                        if (timeInfo.Length == 44)
                        {
                            zoneInfo.tzi.Bias = BitConverter.ToInt32(timeInfo, 0);
                            zoneInfo.tzi.StandardBias = BitConverter.ToInt32(timeInfo, 4);
                            zoneInfo.tzi.DaylightBias = BitConverter.ToInt32(timeInfo, 8);

                            // The standard-time transition date starts at byte 12 and the daylight
                            // date at byte 28.
                            Array.Copy(timeInfo, 12, onebyte, 0, 16);
                            this.MakeSystemTime(onebyte, zoneInfo, 0);

                            Array.Copy(timeInfo, 28, onebyte, 0, 16);
                            this.MakeSystemTime(onebyte, zoneInfo, 1);
                        }
                    }

                    // The same object is inserted into both lists, so a change through one list is
                    // visible through the other.
                    this.InsertTimeZone(this.m_lstTimeZone, zoneInfo);
                    this.InsertTimeZone(lstTimeZone, zoneInfo);
                }
            }
        }

        public int GetTimezone(ref int nUseDST)
        {
            int nIndex = 0;
            string szCurrentTimeZone = "";
            int nDST;

            // The active zone is matched by its standard name, not by a zone identifier.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation");

            if (rk != null)
            {
                string szKey = @"StandardName";
                szCurrentTimeZone = (string)rk.GetValue(szKey);
            }

            RegistryKey rk1 = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation");
            if (rk1 != null)
            {
                string szKey = @"DaylightName";
                string szCurrentTimeZone1 = (string)rk1.GetValue(szKey);
            }

            // When no system zone has this standard name, the first system zone is used instead.
            TimeZoneInfo zoneInfo = GetTimeszoneInfo(szCurrentTimeZone);

            // Reset first, so a zone that is not found reports 0 through nUseDST together with
            // index 0.
            nUseDST = 0;

            int i;
            // The first entry with a matching standard name wins; it is found only if the list was
            // filled by GetTimezoneList beforehand.
            for (i = 0; i < m_lstTimeZone.Count; ++i)
            {
                if (szCurrentTimeZone == m_lstTimeZone[i].tzi.StandardName)
                {
                    break;
                }
            }

            if (i != m_lstTimeZone.Count)
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation");
                // An absent key or an absent or zero "DisableAutoDaylightTimeSet" value counts as
                // automatic adjustment being on.
                bool conditionA = regKey == null || Convert.ToInt32(regKey.GetValue("DisableAutoDaylightTimeSet", 0)) == 0;
                // A zone whose standard and daylight names are equal is treated as having no
                // daylight time.
                bool conditionB = zoneInfo.StandardName != zoneInfo.DaylightName;

                if (conditionA && conditionB )
                {
                    int nValue = 1;

                    if( !zoneInfo.SupportsDaylightSavingTime )
                    {
                        // -1 marks a zone whose names differ but that reports no daylight-saving
                        // support; 1 marks a zone that supports it.
                        nValue = -nValue;
                    }

                    nDST = nValue;
                    nUseDST = nDST;
                }
                else
                {
                    nUseDST = 0;
                }

                // Reached only on a match; otherwise index 0 is returned, which cannot be told
                // apart from a genuine match at position 0.
                nIndex = i;
            }

            return nIndex;
        }

        public int SetTimezone(int nIndex, int nUseDST)
        {
            int retVal;

            // A negative nUseDST leaves the registry value untouched, so the -1 that GetTimezone
            // returns can be passed back without writing it.
            if (nUseDST >= 0)
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation", true);

                if (rk != null)
                {
                    // Opening the key for writing needs administrator rights; without them
                    // OpenSubKey throws, and this method does not catch that.
                    rk.SetValue("DisableAutoDaylightTimeSet", nUseDST > 0 ? 0 : 1);
                }
            }

            // nIndex must lie within m_lstTimeZone or an ArgumentOutOfRangeException is thrown.
            // The Win32 result is nonzero on success.
            retVal = SetTimeZoneInformation(this.m_lstTimeZone[nIndex].tzi);

            return retVal;
        }

        /// <summary>
        /// 응답받은 데이터의 Leap Indicator 값을 가져온다.
        /// Leap Indicator (LI)
        /// This is a two-bit code warning of an impending leap second to be 
        /// inserted in the NTP timescale. The bits are set before 23:59 on the day of insertion and reset after 00:00 on the following day. 
        /// This causes a one-second modification to the 
        /// complete minute that contains the leap second, 
        /// which therefore has either 59 or 61 seconds. 
        /// 
        /// In the case of primary servers 
        /// the bits are set by operator request 
        /// based on issuances by NIST/USNO and IERS. 
        /// In the case of secondary servers 
        /// the bits are set by the protocol 
        /// based on message headers from which the warning can be determined. 
        /// The LI is encoded as follows:
        /// 00   0   no warning
        /// 01   1   last minute has 61 seconds
        /// 10   2   last minute has 59 seconds
        /// 11   3   alarm condition (clock not synchronized)
        /// </summary>
        /// <returns></returns>
        private byte GetLeapIndicator()
        {
            // The top two bits of byte 0, so only 0 to 3 can occur and the fallback return is not
            // reached.
            int nData = ((int)m_aryNTPData[0]) >> 6;

            switch (nData)
            {
                case 0: return 0;
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
            }

            return 3;
        }

        /// <summary>
        /// 응답받은 데이터의 Version Number Value를 가져온다.
        /// Version Number (VN)
        /// This is a three-bit integer indicating the 
        /// NTP version number, 
        /// which is currently 3. 
        /// If necessary to distinguish 
        /// between IPv4, IPv6 and OSI addresses, 
        /// the encapsulating context must be inspected.
        /// </summary>
        /// <returns></returns>
        private byte GetVersionNumber()
        {
            // Mask 0x38 selects bits 3 to 5 of byte 0. For example, 0x1C gives (0x1C & 0x38) >> 3
            // = 3.
            return (byte)((m_aryNTPData[0] & 0x38) >> 3);
        }

        /// <summary>
        /// 응답받은 데이터의 Mode Value를 가져온다.
        /// Mode (MODE)
        /// This is a three-bit integer indicating the mode, 
        /// with values defined as follows:
        /// 0  unspecified
        /// 1  symmetric active
        /// 2  symmetric passive
        /// 3  client
        /// 4  server
        /// 5  broadcast
        /// 6  reserved for NTP control message
        /// 7  reserved for private use
        /// In unicast and anycast modes 
        /// the client sets this field to 3 (client) in the request 
        /// and the server sets it to 4 (server) in the reply. 
        /// In broadcast mode the server sets this field to 5 (broadcast). 
        /// The NTP control and private modes will not be described in this specification.
        /// </summary>
        /// <returns></returns>
        private byte GetMode()
        {
            // Values 0, 6 and 7 all collapse to 0.
            switch (m_aryNTPData[0] & 0x07)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 3;
                case 4: return 4;
                case 5: return 5;
            }

            return 0;
        }

        /// <summary>
        /// 응답받은 데이터의 Startum Value를 가져온다.
        /// <BR>
        /// Stratum
        /// This is a eight-bit unsigned integer indicating the stratum level of the local clock, 
        /// with values defined as follows:
        ///    0  unspecified
        ///    1  primary server
        ///    2-15  secondary server
        ///    16-255  reserved
        /// </summary>
        /// <returns></returns>
        private byte GetStratum()
        {
            // Values 2 to 15 are reported as 2 and values above 15 as 16, so callers see only 0,
            // 1, 2 or 16.
            byte byteData = m_aryNTPData[1];

            if (byteData == 0)
            {
                return 0; // 0 unspeced //stratalType = unspecified invalid value    
            }
            else if (byteData == 1)
            {
                return 1; // 1 primary //    Stratus 1    1> Primary source.     
            }
            else if (byteData > 15)
            {
                return 16; // 16 reserved  // Reply message is invalid.   
            }
            else
            {
                return 2; // 2-15 secondary // stratalType: Stratum  - Secondary source, 2 is the highest quality.   
            }
        }

        /// <summary>
        /// 응답받은 데이터의 Poll Interval Value를 가져온다.
        /// Poll Interval
        ///   This is an eight-bit signed integer 
        ///   indicating the maximum interval between successive messages, in seconds to the nearest power of two. The values that can appear in this field presently range from 4 (16 s) to 14 (16284 s); however, most applications use only the sub-range 6 (64 s) to 10 (1024 s).
        /// </summary>
        /// <returns></returns>
        private uint GetPollInterval()
        {
            return (uint)System.Math.Round(System.Math.Pow(2, (uint)m_aryNTPData[2]));
        }

        /// <summary>
        /// 응답받은 데이터의 Precision Value를 가져온다.
        /// <BR>
        /// Precision
        /// This is an eight-bit signed integer 
        /// indicating the precision of the local clock, 
        /// in seconds to the nearest power of two. 
        /// The values that normally appear in this field 
        /// range from -6 for mains-frequency clocks 
        /// to -20 for microsecond clocks 
        /// found in some workstations.
        /// </summary>
        /// <returns></returns>
        private double GetPrecision()
        {
            return System.Math.Pow(2, (uint)m_aryNTPData[3]) * 1000.0;
        }

        /// <summary>
        /// 응답받은 데이터의 Root Delay Value를 가져온다.
        /// Root Delay
        ///   This is a 32-bit signed fixed-point number 
        ///   indicating the total round-trip delay 
        ///   to the primary reference source, 
        ///   in seconds with fraction point between bits 15 and 16. 
        ///   Note that this variable can take on both positive and negative values, 
        ///   depending on the relative time and frequency offsets. 
        ///   The values that normally appear in this field 
        ///   range from negative values of a few milliseconds 
        ///   to positive values of several hundred milliseconds.
        /// </summary>
        /// <returns></returns>
        private double GetRootDelay()
        {
            // 1.52587890625e-005 is 2^-16, which converts a 16.16 fixed-point value to seconds.
            // For example, 0x00010000 gives 65536 × 2^-16 = 1 s, or 1000 ms.
            const double log2d = 1.52587890625e-005;

            byte[] output = this.m_aryNTPData;

            // The bytes are combined big-endian in int arithmetic, so a first byte of 0x80 or
            // above wraps to a negative value.
            return (double)(((output[4] * 256 + output[5]) * 256 + output[6]) * 256 + output[7]) * log2d * 1000.0;
        }

        /// <summary>
        /// 응답받은 데이터의 Root Dispersion Value를 가져온다.
        /// Root Dispersion
        ///   This is a 32-bit signed fixed-point number 
        ///   indicating the nominal error relative to the primary reference source, 
        ///   in seconds with fraction point between bits 15 and 16. 
        ///   The values that normally appear in this field 
        ///   range from 0 to several hundred milliseconds.
        /// </summary>
        /// <returns></returns>
        private double GetRootDispersion()
        {
            // The same 2^-16 scale as the root delay, with the result expressed in milliseconds.
            const double log2d = 1.52587890625e-005;

            byte[] output = this.m_aryNTPData;
            return (double)(((output[8] * 256 + output[9]) * 256 + output[10]) * 256 + output[11]) * log2d * 1000.0;
        }

        /// <summary>
        /// 응답받은 데이터의 Reference ID Value를 가져온다.
        /// Reference Identifier
        /// This is a 32-bit bitstring 
        /// identifying the particular reference source. 
        /// In the case of NTP Version 3 or Version 4 stratum-0 (unspecified) or stratum-1 (primary) servers, 
        /// this is a four-character ASCII string, 
        /// left justified and zero padded to 32 bits. (And/or left justified, but it rarely matters.)
        /// In NTP Version 3 secondary servers, 
        /// this is the 32-bit IPv4 address of the reference source. 
        /// In NTP Version 4 secondary servers, 
        /// this is the low order 32 bits of 
        /// the latest transmit timestamp of the reference source. 
        /// NTP primary (stratum l) servers, 
        /// should write a four-character ASCII string in this field. 
        /// The following are representative examples:
        ///    Value          Meaning
        /// 
        ///    GOES         Geosynchronous Orbit Environment Satellite  Represents GOES  satellite service.
        /// 
        ///    GPS          Global Positioning System
        /// 
        ///    GAL          Galileo Positioning Service  A radio navigation system.
        /// 
        ///    PPS          generic pulse-per-second (PPS)
        /// 
        ///    IRIG         Inter-Range Instrumentation Group
        /// 
        ///    WWVB         LF Radio WWVB Fort Collins CO 60 kHz
        /// 
        ///    DCF          LF Radio DCF77 Mainflingen DE 77.5 kHz
        /// 
        ///    HBG          LF Radio HBG Prangins HB 75 kHz
        /// 
        ///    MSF          LF Radio MSF Anthorn UK 60 kHz ( Represents radio time service  MSF Anthorn.)
        ///
        ///    JJY          LF Radio JJY Fukushima JP 40 kHz, Saga JP 60 kHz
        /// 
        ///    LORC         MF Radio LORAN C station 100 kHz
        /// 
        ///    TDF          MF Radio Allouis FR 162 kHz
        /// 
        ///    CHU          HF Radio CHU Ottawa Ontario
        /// 
        ///    WWV          HF Radio WWV Fort Collins CO
        /// 
        ///    WWVH         HF Radio WWVH Kauai HI
        /// 
        ///    NIST         NIST telephone modem
        /// 
        ///    ACTS         NIST telephone modem
        /// 
        ///    USNO         USNO telephone modem
        /// 
        ///    PTB          PTB (Germany) telephone modem
        /// 
        ///    ATOM         Atomic clock (calibrated)
        /// 
        ///    VLF          Very Low Frequency        
        /// 
        ///    callsign     Generic radio       Other than
        ///                                     Generic radio 
        ///                                     cannot be used 
        ///                                     in any of the NTP
        ///                                     header fields. 
        ///                                     (Or can they?)
        /// 
        ///    LOCL         Uncalibrated Local Clock
        /// 
        ///    INIT         Initial State       Mysterious!
        /// </summary>
        /// <returns></returns>
        private string GetReferenceID()
        {
            // Reference Identifier/RefId
            string szData = "";
            byte[] output = this.m_aryNTPData;
            int flag;

            // This uses the same stratum grouping as GetStratum, so stratum 0 and 1, 2 to 15, and
            // above 15 take separate branches.
            byte nData = output[1];
            if (nData == 0)
            {
                flag = 0;
            }
            else if (nData == 1)
            {
                flag = 1;
            }
            else if (nData > 15)
            {
                flag = 16;
            }
            else
            {
                flag = 2;
            }

            switch (flag)
            {
                case 0:
                case 1:
                    // Each byte is appended as its signed decimal number, not as a character.
                    szData = szData + (sbyte)output[12];
                    szData = szData + (sbyte)output[13];
                    szData = szData + (sbyte)output[14];
                    szData = szData + (sbyte)output[15];
                    break;
                case 2:
                    // The version-number bits of byte 0; version 3 reads the field as an IPv4
                    // address and version 4 as a timestamp.
                    switch ((output[0] & 56) >> 3)
                    {
                        case 3:
                            byte firstOctet = output[12];
                            byte secondOctet = output[13];
                            byte thirdOctet = output[14];
                            byte fourthOctet = output[15];
                            string byteIpAddress = firstOctet.ToString() + "." + secondOctet.ToString() + "." + thirdOctet.ToString() + "." + fourthOctet.ToString();
                            try
                            {
                                // The reverse lookup goes over the network and can block; any
                                // failure gives "N/A" instead of throwing.
                                szData = System.Net.Dns.GetHostByAddress(byteIpAddress).HostName + " (" + byteIpAddress + ")";
                            }
                            catch (Exception e)
                            {
                                szData = "N/A";
                                System.Diagnostics.Debug.WriteLine("GetReferenceID Error : " + e.Message);
                            }
                            break;
                        case 4:
                            // Bytes 12 to 19 are read as a timestamp, so this also takes in the
                            // reference-timestamp bytes that follow the four-byte field.
                            DateTime originDT = ComputeDate(GetMilliSeconds(12));

                            DateTime t = DateTime.Now;
                            TimeSpan offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
                            DateTime timestampFromIPV6Address = originDT + offset;
                            szData = timestampFromIPV6Address.ToString();
                            break;
                        // Any other version yields "N/A". Stratum above 15 matches no case and
                        // returns an empty string.
                        default:
                            szData = "N/A";
                            break;
                    }
                    break;
            }

            return szData;
        }

        /// <summary>
        /// 응답받은 데이터의 Reference Timestamp Value를 가져온다.
        /// <BR><BR>
        /// Reference Timestamp
        ///   This field is the time when 
        ///   the system clock was last set or corrected, 
        ///   in NTP timestamp format.
        /// </summary>
        /// <returns></returns>
        private DateTime GetReferenceTimestamp()
        {
            // Bytes 16 to 23 hold the reference timestamp; the result is shifted to local time.
            DateTime dtTime = this.ComputeDate(this.GetMilliSeconds(16));

            TimeSpan offset;

            DateTime t = DateTime.Now;
            offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
            dtTime = dtTime + offset;

            return dtTime;
        }

        /// <summary>
        /// 응답받은 데이터의 Originate Timestamp Value를 가져온다.
        /// '
        /// Originate Timestamp
        ///   This is the time at which 
        ///   the request departed the client 
        ///   for the server, 
        ///   in NTP timestamp format.
        /// </summary>
        /// <returns></returns>
        private DateTime GetOriginateTimestamp()
        {
            // Unlike the other timestamp readers, this returns the value without the local UTC
            // offset.
            return this.ComputeDate(this.GetMilliSeconds(24));
        }

        /// <summary>
        /// 응답받은 데이터의 Receive Timestamp Value를 가져온다.
        /// Receive Timestamp
        ///   This is the time at which 
        ///   the request arrived at the server, 
        ///   in NTP timestamp format.
        /// </summary>
        private DateTime GetReceiveTimestamp()
        {
            DateTime dtTime = this.ComputeDate(this.GetMilliSeconds(32));
            TimeSpan offset;

            DateTime t = DateTime.Now;
            offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
            dtTime = dtTime + offset;
            return dtTime;
        }

        /// <summary>
        /// 응답받은 데이터의 Transmit Timestamp Value를 가져온다.
        /// Transmit Timestamp
        ///   This is the time at which 
        ///   the reply departed the server for the client, 
        ///   in NTP timestamp format.
        /// </summary>
        /// <returns></returns>
        private DateTime GetTransmitTimestamp()
        {
            DateTime dtTime = this.ComputeDate(this.GetMilliSeconds(40));
            TimeSpan offset;

            DateTime t = DateTime.Now;
            offset = System.TimeZone.CurrentTimeZone.GetUtcOffset(t);
            dtTime = dtTime + offset;
            return dtTime;
        }

        private void SetTransmitTimestamp(DateTime dtNew)
        {
            // Writes into the same buffer that Initialize clears before each request.
            this.SetDate(40, dtNew);
        }

        private int GetRoundTripDelay()
        {
            DateTime time = ComputeDate(GetMilliSeconds(40));

            TimeSpan offset;
            DateTime t = DateTime.Now;
            offset = TimeZone.CurrentTimeZone.GetUtcOffset(t);
            time = time + offset;

            // Time between the server's transmit and local reception, both in local time.
            TimeSpan span = m_dtReceptionTimestamp - time;

            // The originate and receive timestamps are left in UTC here; the offset is added to
            // only one of them in the sum below.
            DateTime dtOriginateTimestamp = ComputeDate(GetMilliSeconds(24));
            DateTime dtReceiveTimestamp = ComputeDate(GetMilliSeconds(32));

            t = DateTime.Now;
            offset = TimeZone.CurrentTimeZone.GetUtcOffset(t);

            TimeSpan span3 = dtReceiveTimestamp + offset - dtOriginateTimestamp + span;

            return (int)span3.TotalMilliseconds;

        }

        private int GetLocalClockOffset()
        {
            DateTime time = ComputeDate(GetMilliSeconds(40));
            TimeSpan offset;

            DateTime t = DateTime.Now;
            offset = TimeZone.CurrentTimeZone.GetUtcOffset(t);
            time = time + offset;

            TimeSpan span = m_dtReceptionTimestamp - time;

            DateTime dtOriginateTimestamp = ComputeDate(GetMilliSeconds(24));
            DateTime dtReceiveTimestamp = ComputeDate(GetMilliSeconds(32));

            t = DateTime.Now;
            offset = TimeZone.CurrentTimeZone.GetUtcOffset(t);

            TimeSpan span3 = dtReceiveTimestamp + offset - dtOriginateTimestamp - span;

            // Half of the combined interval, truncated to whole milliseconds.
            return (int)(span3.TotalMilliseconds * 0.5);
        }

        private long GetMilliSeconds(byte offset)
        {
            int i;

            long lngSeconds = 0;
            long lngFractions = 0;

            long seconds;
            long fractions;

            i = 0;
            do
            {
                // Casting the index to byte wraps it at 256; for the offsets used here (12 to 40)
                // the sum never reaches that.
                lngFractions = (lngFractions * 0x100) + m_aryNTPData[(byte)(offset + i)];
                ++i;
            } while (i <= 3);

            i = 4;
            do
            {
                lngSeconds = (lngSeconds * 0x100) + m_aryNTPData[offset + i];
                ++i;
            } while (i <= 7);

            seconds = (lngSeconds * 1000 / 0x100000000);
            fractions = (lngFractions * 1000);

            return seconds + fractions;
        }

        private void Initialize()
        {
            // 0x1B is 00 011 011 in binary: leap indicator 0, version 3, mode 3 (client). The
            // remaining 47 bytes are zeroed.
            m_aryNTPData[0] = 0x1B;

            int i = 1;
            do
            {
                m_aryNTPData[i] = 0;
                ++i;
            } while (i < 48);
        }

        private int ConnectNTPServer()
        {
            UdpClient client;
            IPEndPoint endPoint = null;

            int flag;

            flag = 0;

            try
            {
                // Only the first resolved address is tried, on the NTP port 123.
                endPoint = new IPEndPoint(Dns.Resolve(m_szTimeServer).AddressList[0], 123);

                client = new UdpClient();
                client.Connect(endPoint);

                // The request is rebuilt every time, because the previous reply has replaced the
                // buffer.
                Initialize();

                byte[] flagData = m_aryNTPData;
                client.Send(flagData, flagData.Length);

                // The poll timeout is in microseconds: 3,000,000 µs is 3 s. No data within that
                // time counts as failure.
                if (client.Client.Poll(3000000, SelectMode.SelectRead) && client.Available != 0)
                {
                    // The buffer is replaced by whatever arrives, so its length can differ from 48
                    // until IsResponseValid checks it.
                    m_aryNTPData = client.Receive(ref endPoint);

                    // The throw is caught below and turned into a return value of 1; the invalid
                    // reply stays in the buffer.
                    if (!IsResponseValid())
                    {
                        throw new Exception("Invalid response from " + m_szTimeServer);
                    }

                    DateTime dtCurrent = DateTime.Now;
                    // Stamped after validation, so a rejected reply leaves the previous reception
                    // time in place.
                    m_dtReceptionTimestamp = dtCurrent;
                }
                else
                {
                    flag = 1;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("NTP Server Connect Error : " + e.Message);
                flag = 1;
            }

            return flag;

        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool IsResponseValid()
        {
            byte[] flagData = m_aryNTPData;

            // Only a reply of at least 48 bytes in mode 4 (server) is accepted; every other mode,
            // including broadcast, is rejected.
            if (flagData.Length >= 48)
            {
                switch (flagData[0] & 0x07)
                {
                    case 1: break;
                    case 2: break;
                    case 3: break;
                    case 4: return true;
                    case 5: break;
                }
            }

            return false;
        }

        #region Time Zone

        private void SetAutoDaylight(int nSet)
        {
           try
            {
                // Writing under HKLM needs administrator rights; the three exception types that
                // signal this are traced and not rethrown.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation", true);

                if (rk != null)
                {
                    rk.SetValue("DisableAutoDaylightTimeSet", nSet);
                }
            }
            catch (System.Security.SecurityException Se)
            {
                Trace.WriteLine("CTimeManager::SetAutoDaylight > DST_Enabled Error(System Secruity)" + Se.Message);
            }
            catch (System.ObjectDisposedException Ode)
            {
                Trace.WriteLine("CTimeManager::SetAutoDaylight > DST_Enabled Error(ObjectDisposed)" + Ode.Message);
            }
            catch (System.ArgumentException Ae)
            {
                Trace.WriteLine("CTimeManager::SetAutoDaylight > DST_Enabled Error(Argument)" + Ae.Message);
            }
        }

        private int GetAutoDaylight()
        {
            int retVal = 0;
            try
            {
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation", true);

                if (rk != null)
                {
                    // A missing value reads as 0. Any exception is traced, and 0 is returned.
                    retVal = Convert.ToInt32(rk.GetValue("DisableAutoDaylightTimeSet", 0));
                }
            }
            catch (System.Exception e)
            {
                Trace.WriteLine("CTimeManager::GetAutoDaylight > DST_Enabled Error" + e.Message);
            }

            return retVal;
        }

        private TimeZoneInfo GetTimeszoneInfo(string szStadardName)
        {
            int nTimeZoneIndex = 0;
            
            // Match by standard name; the first hit wins, otherwise index 0 is used, which throws
            // if the system list is empty.
            ReadOnlyCollection<TimeZoneInfo> timeZones = TimeZoneInfo.GetSystemTimeZones();

            int i;
            for (i = 0; i < timeZones.Count; ++i)
            {
                if (timeZones[i].StandardName == szStadardName)
                {
                    break;
                }
            }

            if (i != timeZones.Count)
            {
                nTimeZoneIndex = i;
            }

            return timeZones[nTimeZoneIndex];
        }

        private string GetCurrentTimezoneName(int nKind)
        {
            string szData = "";

            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation");

            if (rk != null)
            {
                string szKey;

                // 0 selects the standard name; any other value selects the daylight name.
                if (nKind == 0)
                {
                    szKey = @"StandardName";
                }
                else
                {
                    szKey = @"DaylightName";
                }

                szData = (string)rk.GetValue(szKey);
            }

            return szData;
        }

        private void MakeSystemTime(byte[] byteSet, TimeZoneStruct info, int nKind)
        {
            if (nKind == 0)
            {
                // The sixteen bytes are eight little-endian UInt16 values in SYSTEMTIME field
                // order.
                info.tzi.StandardDate.wYear = BitConverter.ToUInt16(byteSet, 0);
                info.tzi.StandardDate.wMonth = BitConverter.ToUInt16(byteSet, 2);
                info.tzi.StandardDate.wDayOfWeek = BitConverter.ToUInt16(byteSet, 4);
                info.tzi.StandardDate.wDay = BitConverter.ToUInt16(byteSet, 6);
                info.tzi.StandardDate.wHour = BitConverter.ToUInt16(byteSet, 8);
                info.tzi.StandardDate.wMinute = BitConverter.ToUInt16(byteSet, 10);
                info.tzi.StandardDate.wSecond = BitConverter.ToUInt16(byteSet, 12);
                info.tzi.StandardDate.wMilliseconds = BitConverter.ToUInt16(byteSet, 14);
            }
            else
            {
                info.tzi.DaylightDate.wYear = BitConverter.ToUInt16(byteSet, 0);
                info.tzi.DaylightDate.wMonth = BitConverter.ToUInt16(byteSet, 2);
                info.tzi.DaylightDate.wDayOfWeek = BitConverter.ToUInt16(byteSet, 4);
                info.tzi.DaylightDate.wDay = BitConverter.ToUInt16(byteSet, 6);
                info.tzi.DaylightDate.wHour = BitConverter.ToUInt16(byteSet, 8);
                info.tzi.DaylightDate.wMinute = BitConverter.ToUInt16(byteSet, 10);
                info.tzi.DaylightDate.wSecond = BitConverter.ToUInt16(byteSet, 12);
                info.tzi.DaylightDate.wMilliseconds = BitConverter.ToUInt16(byteSet, 14);
            }
        }

        /// <summary>
        /// Inserts before the first entry whose sort key is greater, so the list stays ascending
        /// and equal keys keep their arrival order.
        /// </summary>
        private void InsertTimeZone(List<TimeZoneStruct> lstTimeZone, TimeZoneStruct newZoneInfo)
        {
            int index;
            if (lstTimeZone.Count > 0)
            {
                index = lstTimeZone.Count - 1;
            }
            else
            {
                index = 0;
            }

            int i;
            for(i=0;i< lstTimeZone.Count;++i)
            {
                string szData = lstTimeZone[i].szDisplayName;
                
                // Plain "(GMT)" is widened to "+00:00" so that it sorts with the positive offsets.
                szData = szData.Replace("(GMT)", "(GMT+00:00)");

                string szData2;
                if (szData.IndexOf("(GMT-", 0) == 0)
                {
                    string szChangedPart = "";
                    szData = szData.Replace("(GMT-", "1").Replace(":", szChangedPart).Replace(")", szChangedPart);
                    // This must stay identical to MakeSortingString, or the comparison mixes two
                    // encodings.
                    int nSortingNumber = 22400 - Convert.ToInt32(szData.Substring(0, 5));
                    szData2 = string.Format("{0}", nSortingNumber) + szData.Substring(5);
                }
                else
                {
                    string szChangedPart = "";
                    szData2 = szData.Replace("(GMT+", "2").Replace(":", szChangedPart).Replace(")", szChangedPart);
                }

                
                string szData3 = MakeSortingString(newZoneInfo.szDisplayName);
                if (szData2.CompareTo(szData3) > 0)
                {
                    break;
                }
            }

            if (i != lstTimeZone.Count)
            {
                index = i;
            }

            if (i == lstTimeZone.Count)
            {
                lstTimeZone.Add(newZoneInfo);
            }
            else
            {
                lstTimeZone.Insert(index, newZoneInfo);
            }
        }

        /// <summary>
        /// Turns a display name into a string key ordered west to east. "(GMT-05:00) X" becomes
        /// "10500 X", then 22400 - 10500 = 11900, giving "11900 X". "(GMT+09:00) Y" becomes "20900
        /// Y", so every negative offset sorts before every positive one. Names not starting with
        /// "(GMT" are left mostly as they are.
        /// </summary>
        private string MakeSortingString(string szOrg)
        {
            szOrg = szOrg.Replace("(GMT)", "(GMT+00:00)");

            string szResult;
            if (szOrg.IndexOf("(GMT-", 0) == 0)
            {
                string szChangedPart = "";
                szOrg = szOrg.Replace("(GMT-", "1").Replace(":", szChangedPart).Replace(")", szChangedPart);
                // Subtracting from a constant reverses the order, so -12:00 (11200) sorts before
                // -01:00 (12300).
                int nSortingNumber = 22400 - Convert.ToInt32(szOrg.Substring(0, 5));
                szResult = string.Format("{0}", nSortingNumber) + szOrg.Substring(5);
            }
            else
            {
                string szChangedPart = "";
                szResult = szOrg.Replace("(GMT+", "2").Replace(":", szChangedPart).Replace(")", szChangedPart);
            }

            return szResult;
        }
        #endregion
		
		#region IDisposable 멤버
		
		/// <summary>
		/// Nothing is held across calls, so there is nothing to release; the method exists so
		/// subclasses can override it.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
			}
			
		
		/// <summary>
		/// 프로그램 종료시 마무리 작업을 실행한다.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	 
		#endregion
	}
}
