/*
 * Holds the state of one media request: session, object, unit and media identifiers, the stream
 * type, the attached MediaSession, and counters and bandwidth values. SumSentByteCount adds sent
 * amounts into a five-slot ring of per-second totals, and nSentByteRate reduces that ring to a
 * weighted average. The nBandWidthLevel setter also updates the repeat weight and the previous
 * level, so those three values change together when the level is set through it.
 */
using CommonLib;
using CommonLib.Control;
using System.Runtime.InteropServices;

namespace DllStrgClientMan
{
    public class MediaReqData
    {
        //## 공통변수 
        public REQ_TYPE m_nCommand;
        
        //## Server와 Stream 데이터를 수신하기 위한 객체
        public uint m_nSessID;
        public byte[] m_aOID;
        public uint m_nUID;
        public uint m_nMediaID;
        public STREAM_TYPE m_nStreamType;
        public bool m_bMediaOpen;
        public MediaSession m_MediaSess;

        //## Request Number In Server
        public uint m_nVideoCnt;
        public uint m_nAudioCnt;
        public uint m_nVideoSkipCnt;
        public uint m_nAudioSkipCnt;

        /// <summary>
        /// Ring of five per-second totals; the slot for the current second is (GetTickCount() /
        /// 1000) % 5.
        /// </summary>
        private int[] m_arSentByteRate;
        private int m_nSentBytePos;
        private int m_nMaxByteRate;
        private int m_nBandWidthLevel;
        private uint m_nTickBandWidthLevel; 
		private int m_nIFrameSkipCount;
        private ushort m_nSeqID;
        private int m_nBandWidthLevelWeight;
        private int m_nBandWidthLevelPre;
        public string m_sName;

        #region DLL Import
        /// <summary>
        /// GetTickCount returns milliseconds since system start as a 32-bit value, which wraps
        /// after about 49.7 days; only the whole seconds modulo 5 are used here.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();
        #endregion

        #region 생성자 & 소멸자

        public MediaReqData()
        {
            m_nSessID = 0;
            m_nUID = 0;
            m_nMediaID = 0;
            m_bMediaOpen = false;
            m_nSentBytePos = 0;
            m_nMaxByteRate = 1;
            m_nTickBandWidthLevel = 0;
            m_nIFrameSkipCount = 0;
            // Ten bytes is the only OID length that ObjectCenter.CompareOID treats as comparable.
            m_aOID = new byte[10];
            m_arSentByteRate = new int[5];
            m_nSeqID = 0;
            m_sName = "";
        }

        #endregion

        #region 핵심 함수

        public void SumSentByteCount(int nBitCount)
        {
            int nLevel = 5;
            int nPos_old = m_nSentBytePos;

            // Example: a tick of 12,345 ms gives second 12 and slot 12 % 5 = 2.
            m_nSentBytePos = (int)(((GetTickCount() / 1000) % nLevel));
            // When the second has moved on, each slot after the old one up to and including the
            // new one is zeroed before adding, so slots passed over during idle seconds drop their
            // old totals; moving from slot 1 to slot 3 clears slots 2 and 3.
            if (nPos_old != m_nSentBytePos)
            {
                do
                {
                    nPos_old = (nPos_old + 1) % m_arSentByteRate.Length;
                    m_arSentByteRate[nPos_old] = 0;
                } while (nPos_old != m_nSentBytePos);
            }

            m_arSentByteRate[m_nSentBytePos] += nBitCount;
        }

        #endregion
    
        #region 속성

        public int nMaxByteRate
        {
            get { return m_nMaxByteRate; }
            set { m_nMaxByteRate = value; }
        }

        public int nSentByteRate
        {
            get
            {
                long lTicket, lHub;

                lTicket = 0;
                lHub = 0;
                // Weights go by array index, not by age: slots 0 to 3 get 1 to 4 and slot 4 gets 3
                // (i - 2 for the last), so lHub is 13 for five slots and never zero; slots 100,
                // 200, 300, 400, 500 give (100+400+900+1600+1500)/13 = 346.
                for (int i = 1; i <= m_arSentByteRate.Length; ++i)
                {
                    int nUnknownValid2;
                    if (i == m_arSentByteRate.Length)
                        nUnknownValid2 = i - 2;
                    else
                        nUnknownValid2 = i;

                    long lValue2 = (long)nUnknownValid2;
                    lTicket += m_arSentByteRate[i - 1] * lValue2;
                    lHub += lValue2;
                }
                return (int)(lTicket / lHub);
            }
        }

        public int nBandWidthLevel
        {
            get { return m_nBandWidthLevel; }
            set
            {
                // The weight counts repeats against the level from before the previous set and
                // stays within 1 to 5; setting 3 again and again on a fresh object gives weights
                // 1, 1, 2, 3, 4, 5, 5, because the first call records the old level 0 as 1.
                if (m_nBandWidthLevelPre == value)
                    m_nBandWidthLevelWeight = ((((m_nBandWidthLevelWeight + 1) <= 0) ? 1 : ((((m_nBandWidthLevelWeight + 1) > 5) ? 5 : (m_nBandWidthLevelWeight + 1)))));
                else
                    m_nBandWidthLevelWeight = 1;

                int nBandWidthLevelValue1 = m_nBandWidthLevel;
                m_nBandWidthLevelPre = (nBandWidthLevelValue1 > 0) ? nBandWidthLevelValue1 : 1;

                // Levels below 1 are stored as 1.
                m_nBandWidthLevel = (value > 0) ? value : 1;
            }
        }

        public int nBandWidthLevelWeight
        {
            get { return m_nBandWidthLevelWeight; }
            set { m_nBandWidthLevelWeight = ((value <= 0) ? 1 : (((value > 5) ? 5 : value))); }
        }

        public int nBandWidthLevelPre
        {
            get { return m_nBandWidthLevelPre; }
            set { m_nBandWidthLevelPre = ((value > 0) ? value : 1); }
        }

        public uint nTickBandWidthLevel
        {
            get { return m_nTickBandWidthLevel; }
            set { m_nTickBandWidthLevel = value; }
        }
         
        public int nIFrameSkipCount
        {
            get { return m_nIFrameSkipCount; }
            set
            {
                // Negative counts are stored as 0.
                int nTemp = ((value < 0) ? 0 : value);
                m_nIFrameSkipCount = nTemp;
            }
        }
        public ushort SeqID
        {
            get { return m_nSeqID; }
            set { m_nSeqID = value; }
        }
        #endregion
    }
}
