/*
 * Keeps the client's registry of media requests and multicast sessions and divides the configured
 * bandwidth among them. Requests live in m_lstMedReqData and are added, replaced, looked up and
 * removed under a Monitor lock on that list. Multicast sessions live in m_lstMultiSession; one is
 * created on the first membership for a multicast ID and dropped when its last media ID leaves.
 * CalibrateBandWidth reads the bandwidth type and protocol from StrgClientMan and turns the type
 * into a byte rate with GetMaxByteRate. It then writes nMaxByteRate onto the media sessions, the
 * request entries returned by the lookup methods, and the multicast sessions. A single shared
 * instance is created eagerly, and Release stops its timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using CommonLib;
using CommonLib.Control;
using CommonUtil;

namespace DllStrgClientMan
{
    public partial class MediaCenter
    {
	private static uint                   m_nNextMediaID             = 0;

        /// <summary>
        /// Created in the constructor with a due time of 10,000 ms and a period of 0, so
        /// OnTimer_MediaCheck runs once, about ten seconds after construction, unless the timer is
        /// changed later. Release disposes it and sets it to null.
        /// </summary>
        public	Timer                                   m_Timer                    = null;
	/// <summary>
	/// Holds the media requests. The list object itself is the lock that every request method takes
	/// with Monitor. AddMediaRequest keeps at most one entry per media ID.
	/// </summary>
	protected List<MediaReqData>	        m_lstMedReqData		   = null;
	/// <summary>
	/// Multicast sessions, matched by m_nMulticastMID. The lookup methods lock on this list object.
	/// </summary>
	protected List<MulticastSession>	m_lstMultiSession	   = null;
	/// <summary>
	/// Built when the class is first used, so GetInstance has an instance to return. The
	/// constructor also starts the timer at that point.
	/// </summary>
	public    static MediaCenter	                m_Instance                 = new MediaCenter();
    
	public MediaCenter()
	{
            m_lstMedReqData	    = new List<MediaReqData>();
            m_lstMultiSession	    = new List<MulticastSession>();
            // A period of 0 makes the callback fire a single time, and the state argument is this
            // instance.
            m_Timer             = new Timer(this.OnTimer_MediaCheck, this, 10*1000, 0);
        }

       [DllImport("kernel32.dll")]
       private static extern uint GetTickCount();

        public static MediaCenter GetInstance()
        {
            return MediaCenter.m_Instance;
        }

        /// <summary>
        /// Stops the shared instance's timer and waits until any callback already running has
        /// finished, so no OnTimer_MediaCheck call outlives Release.
        /// </summary>
        public static void Release()
        {
            try
            {
                if (MediaCenter.m_Instance != null)
                {
                    Timer timer = MediaCenter.m_Instance.m_Timer;
                    if (timer != null)
                    {
                        // Dispose(WaitHandle) signals this event once all queued callbacks are
                        // done, and WaitOne(-1) has no timeout, so Release blocks while a callback
                        // is still running.
                        AutoResetEvent ar = new AutoResetEvent(false);
                        timer.Dispose(ar);
                        ar.WaitOne(-1);
                        ar.Close();
                    }
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(NVRUtil.LOG_PRINT_FLAG_ERROR, m_Instance
                    , Utility.NiwFormat("MediaCenter::Release() Timer Error : {0}", e));
            }
            finally
            {
                // Runs even if disposing threw, so later callers see no timer.
                if (MediaCenter.m_Instance != null)
                    MediaCenter.m_Instance.m_Timer = null;
            }
        }

        /// <summary>
        /// Maps the configured line type to a bytes-per-second limit by scaling kilobits by 1000
        /// and dividing by 8; for example, BANDWIDTH_LINE128K gives 128 * 1000 / 8 = 16,000. At
        /// most one equality test matches, and an unlisted type keeps the default of 12,500,000.
        /// </summary>
        public int GetMaxByteRate()
        {
            BANDWIDTH_TYPE nBandwidthType = StrgClientMan.GetInstance().nBandWidthType;

            int nMaxByteRate = 100000 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE128K)
                nMaxByteRate = 128 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE256K)
                nMaxByteRate = 256 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE512K)
                nMaxByteRate = 512 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE1M)
                nMaxByteRate = 1025 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE2M)
                nMaxByteRate = 2048 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE5M)
                nMaxByteRate = 4096 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE10M)
                nMaxByteRate = 8192 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE18M)
                nMaxByteRate = 16000 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE40M)
                nMaxByteRate = 32000 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE80M)
                nMaxByteRate = 64000 * 1000 / 8;
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE100M)
                nMaxByteRate = 100000 * 1000 / 8;
            // 1,000,000 * 1000 = 1,000,000,000 still fits in an int before the division, giving
            // 125,000,000.
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_LINE1G)
                nMaxByteRate = 1000000 * 1000 / 8;
            // BANDWIDTH_DIRECT returns the largest int.
            if (nBandwidthType == BANDWIDTH_TYPE.BANDWIDTH_DIRECT)
                nMaxByteRate = Int32.MaxValue;

            return nMaxByteRate;
        }

	/// <summary>
	/// Inserts a request, first removing any entry with the same media ID, so the new one replaces
	/// it and is appended at the end of the list.
	/// </summary>
	public void AddMediaRequest(MediaReqData ReqData)
	{
            Monitor.Enter(m_lstMedReqData);
            foreach (MediaReqData tmpData in m_lstMedReqData)
            {
                if( ReqData.m_nMediaID == tmpData.m_nMediaID )
                {
                    m_lstMedReqData.Remove(tmpData);
                    // Leaving the loop right after Remove is required, because continuing a
                    // foreach over a modified List throws InvalidOperationException.
                    break;
                }
            }

            NVRUtil.OutputDebugString(NVRUtil.LOG_PRINT_FLAG_DEBUG,this,Utility.NiwFormat("MediaCenter::AddMediaRequest MID[{0}],UID[{1}]",ReqData.m_nMediaID,ReqData.m_nUID));
            m_lstMedReqData.Add(ReqData);
            Monitor.Exit(m_lstMedReqData);
        }
        /// <summary>
        /// Removes the first request with the given media ID. When bClearQueue is true, it asks
        /// that request's media session to clear its send queue for the ID. Nothing is cleared when
        /// no request matched or the request has no session.
        /// </summary>
        public void DeleteMediaRequest(uint nMediaID, bool bClearQueue)
	{
            MediaReqData removeData = null;
            Monitor.Enter(m_lstMedReqData);
            foreach (MediaReqData tmpData in m_lstMedReqData)
            {
                if (tmpData.m_nMediaID == nMediaID)
                {
                    NVRUtil.OutputDebugString(NVRUtil.LOG_PRINT_FLAG_DEBUG, this, Utility.NiwFormat("DeleteMediaRequest MID[{0}], bClearQueue[{1}]", nMediaID, bClearQueue));
                    m_lstMedReqData.Remove(tmpData);
					removeData = tmpData;
                    break;
                }
            }
            Monitor.Exit(m_lstMedReqData);


            // The queue is cleared after Monitor.Exit, so the session call runs without holding
            // the request-list lock.
            if (bClearQueue == true)
            {
                if (removeData != null)
                {
                    MediaSession pSess = removeData.m_MediaSess;
                    if (pSess != null)
                        pSess.ClearMediaSendQueue(removeData.m_nMediaID);
                }
            }
        }
        /// <summary>
        /// Returns the entry with the given media ID, or null when none exists.
        /// </summary>
        public MediaReqData	GetMediaRequest(uint nMediaID)
	{
            MediaReqData RetData = null;
            Monitor.Enter(m_lstMedReqData);
            foreach (MediaReqData tmpData in m_lstMedReqData)
            {
                if (tmpData.m_nMediaID == nMediaID)
                {
                    RetData = tmpData;
                    break;
                }
            }
            Monitor.Exit(m_lstMedReqData);

            return RetData;
        }

        /// <summary>
        /// Copies the matching entries into a new list so callers can iterate it without the lock.
        /// The entries are shared references, which is how CalibrateBandWidth's writes to
        /// nMaxByteRate reach the stored requests.
        /// </summary>
        public List<MediaReqData> GetMediaRequestListWithSessID(uint nSessID)
        {
            List<MediaReqData> lstData = new List<MediaReqData>();
            Monitor.Enter(m_lstMedReqData);
            foreach (MediaReqData Data in m_lstMedReqData)
            {
                if (Data.m_nSessID == nSessID)
                    lstData.Add(Data);
            }
            Monitor.Exit(m_lstMedReqData);
            return lstData;
        }

        /// <summary>
        /// Returns a snapshot of every request. The returned list is separate from m_lstMedReqData,
        /// but its elements are the same objects.
        /// </summary>
        public List<MediaReqData> GetMediaRequestListAllSess()
        {
            List<MediaReqData> lstData = new List<MediaReqData>();
            Monitor.Enter(m_lstMedReqData);
            foreach (MediaReqData Data in m_lstMedReqData)
            {
                lstData.Add(Data);
            }
            Monitor.Exit(m_lstMedReqData);
            return lstData;
        }

        /// <summary>
        /// Finds the multicast session for the request's m_nMulticastMID, creating and registering
        /// one when none exists, then forwards the membership to it. Always returns 0.
        /// </summary>
        public int AddMulticastMemberShip(MediaReq MedReq)
        {
            MulticastSession multiSession = GetMulticastSessionWithMulticastMID(MedReq.m_nMulticastMID);
            if (multiSession == null)
            {
                multiSession = new MulticastSession(null);
                m_lstMultiSession.Add(multiSession);
            }

            multiSession.AddMulticastMemberShip(MedReq);
            return 0;
        }

        /// <summary>
        /// Returns -1 when no session has the multicast ID, otherwise 0. The session is removed
        /// from the list once its last media ID is dropped.
        /// </summary>
        public int DropMulticastMemberShip(MediaReq MedReq)
        {
            MulticastSession multiSession = GetMulticastSessionWithMulticastMID(MedReq.m_nMulticastMID);
            if (multiSession == null)
                return -1;

            multiSession.DropMulticastMemberShip(MedReq);
            if (multiSession.m_lstMediaID.Count == 0)
                m_lstMultiSession.Remove(multiSession);

            return 0;
        }

        /// <summary>
        /// Returns the first multicast session whose IsValidMediaID reports true for the ID, or
        /// null. The lock is released on both exit paths.
        /// </summary>
        public MulticastSession GetMulticastSessionWithMediaID(uint nMediaID)
        {
            bool bFind = true; 

            Monitor.Enter(m_lstMultiSession);
            foreach (MulticastSession multiSession in m_lstMultiSession)
            {
                if (multiSession.IsValidMediaID(nMediaID) == bFind)
                {
                    Monitor.Exit(m_lstMultiSession);
                    return multiSession;
                }
            }
            Monitor.Exit(m_lstMultiSession);

            return null;
        }

        public MulticastSession GetMulticastSessionWithMulticastMID(uint nMulticastMID)
        {
            Monitor.Enter(m_lstMultiSession);
            foreach (MulticastSession multiSession in m_lstMultiSession)
            {
                if (multiSession.m_nMulticastMID == nMulticastMID)
                {
                    Monitor.Exit(m_lstMultiSession);
                    return multiSession;
                }
            }
            Monitor.Exit(m_lstMultiSession);

            return null;
        }

        /// <summary>
        /// Sets byte-rate limits on media sessions, media requests and multicast sessions from
        /// GetMaxByteRate. With the DRCABLE protocol, the limit is split among the multicast
        /// sessions that carry media, while unicast sessions and their requests get fixed caps.
        /// Otherwise the limit is split evenly by distinct media ID across sessions, and local
        /// loopback sessions get fixed caps unless the type is BANDWIDTH_DIRECT.
        /// </summary>
        public void CalibrateBandWidth()
        {
            // 서버하고 연결된 MediaSession들 가져옴          
            List<NetServerLib.BaseSession> lstMediaSess = StrgClientMan.GetInstance().GetSessionListWithType(typeof(MediaSession));
      
            int nMaxByteRate = GetMaxByteRate();                                                            // bps : Byte per Second
            List<MediaReqData> lstMedReqData;
            if (StrgClientMan.GetInstance().nProtocolType == CLIENT_PROTOCOL_TYPE.CLIENT_PROTOCOL_DRCABLE)
            {
                int nMulticastSessCnt;

                // Counts only the multicast sessions that currently carry media. A count of zero
                // becomes 1 so the division below cannot divide by zero.
                nMulticastSessCnt = m_lstMultiSession.FindAll(o => o.m_lstMediaID.Count > 0).Count;                
                if (nMulticastSessCnt <= 0)
                    nMulticastSessCnt = 1;

                // Each active multicast session gets nMaxByteRate divided by the count; e.g.
                // 12,500,000 with 4 sessions gives 3,125,000 per session.
                int nMulticastTotalByteRate = nMaxByteRate / nMulticastSessCnt;

                foreach (MulticastSession multiSession in m_lstMultiSession)
                {
                    if (multiSession.m_lstMediaID.Count > 0)
                        multiSession.nMaxByteRate = nMulticastTotalByteRate;
                }

                foreach (MediaSession pSess in lstMediaSess)
                {
                    // These caps are fixed regardless of the line type: 100 Mbit (12,500,000
                    // bytes/s) per session and 10 Mbit (1,250,000 bytes/s) per request.
                    pSess.nMaxByteRate = 100 * 1000 * 1000 / 8;             // bps : Byte per Second
                
                    lstMedReqData = GetMediaRequestListWithSessID(pSess.nParentSessID);
                    foreach (MediaReqData MedReqData in lstMedReqData)
                    {
                        MedReqData.nMaxByteRate = 10 * 1000 * 1000 / 8;
                    }
                }                
            }

            else
            {
                bool bLocalHost;
                int nLocalSessCnt = 0;

                bLocalHost = false;
                foreach (MediaSession pSess in lstMediaSess)
                {
                    pSess.GetRemoteIPEndPoint().Address.ToString();
                    if (pSess.GetRemoteIPEndPoint().Address.ToString() == "127.0.0.1")
                        bLocalHost = true;
                }
                if (bLocalHost == true)
                    nLocalSessCnt = 1;
                else
                    nLocalSessCnt = 0;

                // For example, three sessions with one of them local give 3 - 1 = 2. A result of
                // zero or less becomes 1.
                int nSessCount = lstMediaSess.Count - nLocalSessCnt;
                if (nSessCount <= 0)
                    nSessCount = 1;

                int nSessByteRate = nMaxByteRate / nSessCount;
                NVRUtil.OutputDebugString(NVRUtil.LOG_PRINT_FLAG_DEBUG
                    , this, Utility.NiwFormat("CalibrateBandWidth : nMaxByteRate({0}Byte), nSessCount({1}), nSessByteRate({2})"
                    ,nMaxByteRate, lstMediaSess.Count - nLocalSessCnt, nSessByteRate));


                //-----------------------------------------------------
                // 1개의 Session 내의 MediaID에 대한 ByteRate 보장
                //-----------------------------------------------------
                List<uint> lstCalcedMediaID = new List<uint>();
                // Collects the distinct media IDs across the sessions that share the line,
                // skipping loopback sessions unless the type is BANDWIDTH_DIRECT. An ID requested
                // on two sessions is counted once.
                foreach (MediaSession pSess in lstMediaSess)
                {
                    if (pSess.GetRemoteIPEndPoint().Address.ToString() == "127.0.0.1"
                        && StrgClientMan.GetInstance().nBandWidthType != BANDWIDTH_TYPE.BANDWIDTH_DIRECT)
                        continue;

                    foreach (MediaReqData MedReqData in GetMediaRequestListWithSessID(pSess.nParentSessID))
                    {                        
                        bool bFind = false;
                        foreach (uint item in lstCalcedMediaID)
                        {
                            if (item == MedReqData.m_nMediaID)
                            {
                                bFind = true;
                                break;
                            }
                        }

                        if (bFind == false)
                            lstCalcedMediaID.Add(MedReqData.m_nMediaID);
                    }
                }


                int nMediaCnt;
                int nMediaByteRate;

                nMediaCnt = lstCalcedMediaID.Count;
                if (nMediaCnt <= 0)
                    nMediaCnt = 1;

                // For example, 12,500,000 bytes/s and 5 distinct IDs give 2,500,000 per media ID.
                // With no IDs, the count is forced to 1.
                nMediaByteRate = (nMaxByteRate/nMediaCnt);

                foreach (MediaSession pSess in lstMediaSess)
                {                    
                    {
                        if (pSess.GetRemoteIPEndPoint().Address.ToString() == "127.0.0.1" 
                            && StrgClientMan.GetInstance().nBandWidthType != BANDWIDTH_TYPE.BANDWIDTH_DIRECT)
                        {
                            // Loopback sessions skip the shared split and get the same fixed 100
                            // Mbit session cap and 10 Mbit request cap as the DRCABLE path.
                            pSess.nMaxByteRate = 100 * 1000 * 1000 / 8;        // bps : Byte per Second
                            foreach (MediaReqData MedReqData in GetMediaRequestListWithSessID(pSess.nParentSessID))
                            {
                                MedReqData.nMaxByteRate = 10 * 1000 * 1000 / 8;
                            }
                        }
                        else
                        {
                            lstMedReqData = GetMediaRequestListWithSessID(pSess.nParentSessID);
                            // The session limit is the per-media rate times the session's request
                            // count; for example, two requests at 2,500,000 give 5,000,000.
                            pSess.nMaxByteRate = (lstMedReqData.Count * nMediaByteRate);
                            foreach (MediaReqData MedReqData in lstMedReqData )
                            {
                                MedReqData.nMaxByteRate = nMediaByteRate;
                            }
                        }                        
                    }                    
                }
                //-----------------------------------------------------


                // Multicast일 경우, 하나의 MulticastMID에 대한 BandWidth는 전체 BandWidth DelayDesign으로 함
                m_lstMultiSession.ForEach(o => o.nMaxByteRate  = nMaxByteRate);
            }
        }

    }
}
