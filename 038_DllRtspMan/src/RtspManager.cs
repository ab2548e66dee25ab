/*
 * Bridges a native RTSP server library and the managed system manager. Native callbacks deliver
 * login, media-open and media-event requests, which become RequestObj messages passed to the
 * system manager input's Request delegate. Replies come back through OnResponse and are relayed to
 * the native side with RTSP_OnResponse. Two lists hold the shared state: control sessions created
 * at login and matched to authentication replies by session ID, and media sessions keyed by server
 * media ID that receive frames in OnMedia once the media ID from the open reply is stored.
 * Callbacks are registered when the singleton is constructed, before StartService runs the native
 * start call on its own thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CommonLib.Control;
using CommonLib;
using CommonLib.IManager;
using System.Threading;
using DllStrgClientMan;
using CommonLib.Handlers;
using CommonLib.Units;
using System.IO;

namespace DllRtspMan
{
    /// <summary>
    /// Singleton manager of type MAN_RTSP; the instance is created by the static constructor and
    /// reached through GetInstance.
    /// </summary>
    public class RtspManager : BaseMan
    {                
        /// <summary>
        /// Sink built around Request; AcceptInput attaches the system manager input to it.
        /// </summary>
        RtspManagerInputSink m_ISysManSink;        
        /// <summary>
        /// The four delegate instances are kept in fields so they stay reachable while the native
        /// library holds function pointers to them; a delegate referenced only by the
        /// RTSP_ServerInit call could be garbage-collected while native code still calls it.
        /// </summary>
        CALLBACK_OnResponseMediaID my1;
        CALLBACK_OnEventMedia my2;
        CALLBACK_OnConvertUID2VID my3;        
        CALLBACK_OnRequest my4;
        /// <summary>
        /// Set once by the static constructor and left null if construction throws, because that
        /// exception is swallowed.
        /// </summary>
        private static readonly RtspManager m_RtspManager;

        private Dictionary<string, FileStream> _dictFileStream = new Dictionary<string, FileStream>();
        private bool bSendFrame = false;

        /// <summary>
        /// A new thread is created on every StartService call and the field is overwritten each
        /// time.
        /// </summary>
        public Thread m_ServerThread;
        /// <summary>
        /// Media sessions, one per server media ID: AddSession refuses a second session with the
        /// same m_sServerMID, and the open reply and media frames are matched against this list.
        /// </summary>
        public List<MobileSession> m_lstSession = new List<MobileSession>();
        /// <summary>
        /// Control sessions are added on CLIENT_LOGIN, matched to REQ_USER_AUTHENTIC replies by
        /// m_nSessionID, and removed by CloseControlSession when the media session with the same
        /// RTSP session ID closes.
        /// </summary>
        public List<MobileControlSession> m_lstControlSession = new List<MobileControlSession>();
        /// <summary>
        /// Port given to RTSP_StartServer; Request sets it from NetworkInfo or the default, and it
        /// stays 0 until then.
        /// </summary>
        public int m_nRTSPPort;
        /// <summary>
        /// Marshalled byte sizes of the video and audio header structs, computed once in the
        /// constructor.
        /// </summary>
        public int m_iHeaderSize;
        public int m_iHeaderSizeAudio;
        /// <summary>
        /// Each holds the full bytes of one image file read in the constructor, and stays null if
        /// that file cannot be read.
        /// </summary>
        public static byte[] m_HdMsg;
        public static byte[] m_EndFrameMsg;
        public static byte[] m_NotSupportCodecMsg;

        /// <summary>
        /// Cdecl callback signatures that the native library calls; string arguments arrive as
        /// marshalled native strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int CALLBACK_OnResponseMediaID(string sUrlSuffix, string sServerMID, string sSessionID, string sStreamType);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int CALLBACK_OnEventMedia(string sServerMID, IntPtr nParam, IntPtr nParam2);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]       
        private delegate int CALLBACK_OnConvertUID2VID(IntPtr nUID);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int CALLBACK_OnRequest(string sLoginParam);        

        /// <summary>
        /// Entry points exported by rtspLib.dll, all with the cdecl calling convention.
        /// </summary>
        [DllImport("rtspLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int RTSP_StartServer(int nRTSPPort);
        /// <summary>
        /// Registers the four callbacks with the native library; the constructor calls it once per
        /// instance.
        /// </summary>
        [DllImport("rtspLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int RTSP_ServerInit(CALLBACK_OnResponseMediaID pCbFunc,
                CALLBACK_OnEventMedia pCbFunc2, CALLBACK_OnConvertUID2VID pCbFunc3,
                CALLBACK_OnRequest pCbFunc4);                
        [DllImport("rtspLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTSP_ReturnMediaID(byte[] pStream, int nSize, string sServerMID, int nCodecType, int nFrameType,
            int nTimeStampHigh, int nTimeStampLow, int nSpeed);        
        [DllImport("rtspLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTSP_StopServer();
        /// <summary>
        /// Sends a reply for one RTSP session and CSeq; the response text may be a result code
        /// followed by comma-separated extra fields, as OnResponse builds them.
        /// </summary>
        [DllImport("rtspLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RTSP_OnResponse(string sSession, string sCseq, string sCommand, string sResponse);        

        /// <summary>
        /// Runs once, before the first access to the type; if construction throws, the error is
        /// dropped and GetInstance returns null.
        /// </summary>
        static RtspManager()
        {
			try
			{
            	m_RtspManager = new RtspManager();
			}
			catch (System.Exception ex)
			{
			}
        }

        /// <summary>
        /// Returns the instance built by the static constructor, or null if building it failed.
        /// </summary>
        public static RtspManager GetInstance()
        {
            return m_RtspManager;
        }

        /// <summary>
        /// Builds the singleton: sizes the headers, registers the native callbacks, hooks the
        /// system manager input and sink, and then loads the image files.
        /// </summary>
        public RtspManager()
        {
            m_iHeaderSize = Marshal.SizeOf(typeof(CommonLib.Network.MEDIA_VIDEO_HEADER));
            m_iHeaderSizeAudio = Marshal.SizeOf(typeof(CommonLib.Network.MEDIA_AUDIO_HEADER));

            my1 = new CALLBACK_OnResponseMediaID(callback_OnResponseMediaID);
            my2 = new CALLBACK_OnEventMedia(callback_OnEventMedia);
            my3 = new CALLBACK_OnConvertUID2VID(callback_OnConvertUID2VID);            
            my4 = new CALLBACK_OnRequest(callback_OnRequest);
            // Registering here lets the native library call back into this instance even before
            // StartService starts the server.
            RTSP_ServerInit(my1, my2, my3, my4);            

            // Registers this class's OnResponse, OnEvent and OnMedia overrides as the handlers for
            // MAN_SYS traffic.
            m_lstInput.Add(new SysManInput(MAN_TYPE.MAN_SYS, OnResponse, OnEvent, OnMedia));            
            // Requests delivered through the sink land in this class's Request override.
            m_ISysManSink = new RtspManagerInputSink(Request);            
            // Identifies this manager as MAN_RTSP to the base class.
            m_nManType = MAN_TYPE.MAN_RTSP;

            // Each image is read in its own try block, so a missing file only logs an error and
            // leaves its own field null while the other files still load.
            try
            {
                var appPath = NiwLib.NiwInfo.NiwInfoManager.Path;
                // The file name is appended directly to the application path, so the path value
                // must already end with a separator.
                var logoFilePath = appPath + "Bin\\Service\\HD_MSG.jpg";
                FileStream fs1 = new FileStream(logoFilePath, FileMode.Open);
                BinaryReader br1 = new BinaryReader(fs1);
                // Reads exactly the file length in bytes; the long length is cast to int.
                m_HdMsg = br1.ReadBytes((int)fs1.Length);
                br1.Close();
                fs1.Close();
            }
            catch (System.Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, "Error : " + ex.ToString());
            }

            try
            {
                var appPath = NiwLib.NiwInfo.NiwInfoManager.Path;
                var logoFilePath = appPath + "Bin\\Service\\EndFrame_MSG.jpg";
                FileStream fs1 = new FileStream(logoFilePath, FileMode.Open);
                BinaryReader br1 = new BinaryReader(fs1);
                m_EndFrameMsg = br1.ReadBytes((int)fs1.Length);
                br1.Close();
                fs1.Close();
            }
            catch (System.Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, "Error : " + ex.ToString());
            }

            try
            {
                var appPath = NiwLib.NiwInfo.NiwInfoManager.Path;
                var logoFilePath = appPath + "Bin\\Service\\NotSupportCodec_MSG.jpg";
                FileStream fs1 = new FileStream(logoFilePath, FileMode.Open);
                BinaryReader br1 = new BinaryReader(fs1);
                m_NotSupportCodecMsg = br1.ReadBytes((int)fs1.Length);
                br1.Close();
                fs1.Close();
            }
            catch (System.Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, "Error : " + ex.ToString());
            }
        }

        /// <summary>
        /// Pause and continue have no effect here and only report RES_OK.
        /// </summary>
        public override int PauseService()
        {
            return (int)CommonLib.RES_CODE.RES_OK;
        }
        public override int ContinueService()
        {
            return (int)CommonLib.RES_CODE.RES_OK;
        }
        /// <summary>
        /// Only MAN_SYS input is accepted. Each such call adds the sink to m_lstInputSink again and
        /// hands it the input; any other type returns RES_ERR and changes nothing.
        /// </summary>
        public override int AcceptInput(IManInput input)
        {
            MAN_TYPE type = input.ManType;
            switch (type)
            {
                case MAN_TYPE.MAN_SYS:
                    {
                        m_lstInputSink.Add(m_ISysManSink);
                        m_ISysManSink.AcceptInput(input);
                    }
                    break;
                default:
                    return (int)RES_CODE.RES_ERR;
            }
            return (int)CommonLib.RES_CODE.RES_OK;            
        }

        /// <summary>
        /// Linear search under a lock on the list; returns the first session whose server media ID
        /// matches, or null.
        /// </summary>
        public MobileSession GetMediaSession(string sServerMID)
        {
            lock (m_lstSession)
            {
                foreach (MobileSession e in m_lstSession)
                {
                    if (sServerMID == e.m_sServerMID)
                        return e;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns false without adding when a session with the same server media ID already
        /// exists.
        /// </summary>
        public bool AddSession(MobileSession ms)
        {
            if (GetMediaSession(ms.m_sServerMID) != null)
            {
                return false;
            }
            m_lstSession.Add(ms);
            return true;
        }

        /// <summary>
        /// Thread body for m_ServerThread; the port is read when the thread runs, not when it is
        /// created.
        /// </summary>
        public void Run()
        {
            RTSP_StartServer(m_nRTSPPort);
        }

        /// <summary>
        /// Starts the native server on a new background thread and returns the literal 1 instead of
        /// a RES_CODE value.
        /// </summary>
        public override int StartService()
        {
            m_ServerThread = new Thread(new ThreadStart(Run));
            m_ServerThread.Start();
            NVRUtil.OutputDebugString(1, this, "[DllRtspMan] StartService");
            return 1;
        }

        /// <summary>
        /// Returns the native stop result cast to int.
        /// </summary>
        public override int StopService()
        {
            NVRUtil.OutputDebugString(1, this, "[DllRtspMan] StopService");
            return (int)RTSP_StopServer(); ;
        }

        private Camera GetCamera(string sUrl)
        {
            string[] sUri = sUrl.Split('/');
            string sUrlSuffix = sUri[3];
            string[] sUrlArray = sUrlSuffix.Split('.');
            uint nActivationIndex = 0;

            if (sUrlArray.Length > 0)
            {
                try
                {
                    // Converts the zero-based number in the URL to an activation index, so "0"
                    // becomes 1; a part that is not a number logs and returns null.
                    nActivationIndex = uint.Parse(sUrlArray[0]) + 1;
                }
                catch (Exception e)
                {
                    NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] sUrlSuffix 1");
                    return null;
                }
            }
            if (sUrlArray.Length > 1)
            {
                try
                {
                    uint.Parse(sUrlArray[1]);
                }
                catch (Exception e)
                {
                    NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] sUrlSuffix 2");
                    return null;
                }
            }
            // The cast throws InvalidCastException if the object found is not a Camera; a null
            // lookup result passes through as null.
            Camera CamUnit = (Camera)ObjectCenter.GetInstance().GetObjectFromActivationIndex(nActivationIndex);
            return CamUnit;
        }

        /// <summary>
        /// Any stream-type text containing "PLAYBACK", in any letter case, means playback;
        /// everything else, including an empty string, means live.
        /// </summary>
        public STREAM_TYPE GetParseStreamType(string s)
        {
            if (s.ToUpper().Contains("PLAYBACK"))
            {
                return STREAM_TYPE.STREAM_TYPE_PB;
            }
            else
            {
                return STREAM_TYPE.STREAM_TYPE_LIVE;
            }
        }

        /// <summary>
        /// Reads a fixed-width "yyyyMMddTHHmmss" string by position: year at 0–3, month at 4–5, day
        /// at 6–7, one separator skipped at 8, then hour, minute and second at 9–14. Characters
        /// after position 14 are ignored, except that a 'Z' anywhere sets bUtc. Strings that are
        /// too short or not numeric throw, and the caller catches that.
        /// </summary>
        public DateTime GetParseDataTime(string s)
        {
            bool bUtc = s.Contains('Z');
            int nCursor = 0;
            int nYear = System.Convert.ToInt32(s.Substring(nCursor, 4));
            nCursor = nCursor + 4;
            int nMonth = System.Convert.ToInt32(s.Substring(nCursor, 2));
            nCursor = nCursor + 2;
            int nDay = System.Convert.ToInt32(s.Substring(nCursor, 2));
            nCursor = nCursor + 2;
            ++nCursor; // 'T'
            int nHour = System.Convert.ToInt32(s.Substring(nCursor, 2));
            nCursor = nCursor + 2;
            int nMinute = System.Convert.ToInt32(s.Substring(nCursor, 2));
            nCursor = nCursor + 2;
            int nSecond = System.Convert.ToInt32(s.Substring(nCursor, 2));
            nCursor = nCursor + 2;
            DateTime tmp = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond, DateTimeKind.Utc);
            // The local UTC offset is taken at the current moment, and an hour is removed when
            // daylight saving is in effect now. With an offset of +9h and no daylight saving, a
            // string without 'Z' is shifted back 9h and one with 'Z' is shifted back 10h.
            TimeSpan utcOffset = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);
            var dstOffset = TimeZoneInfo.Local.IsDaylightSavingTime(System.DateTime.Now);
            var dstOffsetHours = new TimeSpan(1, 0, 0);
            if (dstOffset)
                utcOffset -= dstOffsetHours;
            if(bUtc)
                return tmp - utcOffset - dstOffsetHours;
            return tmp - utcOffset;
        }

        /// <summary>
        /// Convert.ToInt32 throws on text that is not numeric; the exception is not caught here and
        /// reaches the caller.
        /// </summary>
        public int GetParseOverlapNumber(string s)
        {
            return System.Convert.ToInt32(s);
        }

        public int GetParsePlaybackSpeed(string s)
        {
            return System.Convert.ToInt32(s);
        }

        /// <summary>
        /// Splits on commas and trims each piece, so " PLAYBACK , a" gives "PLAYBACK" and "a";
        /// empty pieces are kept.
        /// </summary>
        public string[] SplitTrim(string s, char sep)
        {
            string[] sStreamArray = s.Split(',');
            for (int ix = 0; ix < sStreamArray.Length; ++ix)
            {
                sStreamArray[ix] = sStreamArray[ix].Trim();
            }
            return sStreamArray;
        }

        /// <summary>
        /// Returns the zero-based number plus one. A parse failure logs and returns 0, which is
        /// then used as the activation index. In the default unchecked context, uint.MaxValue plus
        /// one wraps to 0.
        /// </summary>
        public uint GetActivationIndex(string s)
        {
            try
            {
                return uint.Parse(s) + 1;
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] sUrlSuffix 3");
                return 0;
            }
        }

        /// <summary>
        /// Returns the profile number as written, or 0 if it cannot be parsed; callers treat every
        /// value other than 1 as profile 2.
        /// </summary>
        public uint GetProfileIndex(string s)
        {
            try
            {
                return uint.Parse(s);
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] sUrlSuffix 4");
                return 0;
            }
        }

        /// <summary>
        /// Checks run in this order: null gives NOT_FOUND_CAMERA; an exact type other than Camera
        /// gives INVALID_UNIT_TYPE, so subclasses are rejected too. A NORMAL_CONNECTED camera fails
        /// only for live streams, with INSUFFICENT_DEVICE_BANDWIDTH, and is OK for playback.
        /// SERVICE_CONNECTED gives STRG_RECORDING, DISABLE gives FORBIDDEN, and any other status is
        /// OK.
        /// </summary>
        public RES_CODE CheckCamera(Unit CamUnit, STREAM_TYPE sType)
        {

            if (CamUnit == null)
            {
                return RES_CODE.RES_ERR_NOT_FOUND_CAMERA;
            }
            else if (CamUnit.GetType() != typeof(Camera))
            {
                return RES_CODE.RES_ERR_INVALID_UNIT_TYPE;
            }
            if (CamUnit.m_nStatus == (int)UNIT_STATUS.UNIT_STATUS_NORMAL_CONNECTED)
            {
                if (sType == STREAM_TYPE.STREAM_TYPE_LIVE)
                {
                    return RES_CODE.RES_ERR_INSUFFICENT_DEVICE_BANDWIDTH;
                }
            }            
            else if (CamUnit.m_nStatus == (int)UNIT_STATUS.UNIT_STATUS_SERVICE_CONNECTED)
            {
                return RES_CODE.RES_ERR_STRG_RECORDING;
            }
            else if ((CamUnit.m_nStatus == (int)UNIT_STATUS.UNIT_STATUS_DISABLE))
            {
                return RES_CODE.RES_ERR_FORBIDDEN;
            }
            return RES_CODE.RES_OK;
        }

        /// <summary>
        /// MEDIA_OPEN path from callback_OnRequest, which carries the client's CSeq; the older
        /// direct callback passes an empty CSeq instead.
        /// </summary>
        private int OnRequestMediaOpen (
            string sUrlSuffix,
            string sServerMID,
            string sSessionID,
            string sStreamType,
            string sSeq)
        {           
            return ProcOnResponseMediaID(sUrlSuffix, sServerMID, sSessionID, sStreamType, sSeq);
        }

        private int callback_OnResponseMediaID(string sUrlSuffix, string sServerMID, string sSessionID, string sStreamType)
        {            
            return this.ProcOnResponseMediaID(sUrlSuffix, sServerMID, sSessionID, sStreamType, "");
        }

        /// <summary>
        /// Handles an open or seek request. sStreamType is "TYPE[,start,end,overlap,speed]", and
        /// only playback reads the four extra fields. A new server media ID creates a session and
        /// sends REQ_MEDIA_OPEN. A known playback session instead sends seek or speed controls and
        /// is answered at once. In every case where no exception is thrown, the session's buffer
        /// and first-frame flag are reset at the end.
        /// </summary>
        private int ProcOnResponseMediaID(string sUrlSuffix, string sServerMID, string sSessionID, string sStreamType, string sSeq)
        {            
            // Split always returns at least one element, so index 0 exists even for an empty
            // string.
            string[] sStreamTypeArray = SplitTrim(sStreamType, ',');
            STREAM_TYPE nStreamType = (STREAM_TYPE)GetParseStreamType(sStreamTypeArray[0]);
            // Both times default to now, which remains the value for live streams and for any
            // playback time that fails to parse.
            DateTime StartDateTime = DateTime.Now;
            DateTime EndDateTime = DateTime.Now;
            int iOverlapNumber = 0;
            int iPlaybackSpeed = 0;

            if (nStreamType == STREAM_TYPE.STREAM_TYPE_PB)
            {
                bool bStart = false;
                bool bEnd = false;
                // A missing or malformed start or end time is caught and only flagged, so the
                // request still goes ahead.
                try
                {
                    StartDateTime = GetParseDataTime(sStreamTypeArray[1]);
                }
                catch (Exception e)
                {
                    bStart = true;
                }
                try
                {
                    EndDateTime = GetParseDataTime(sStreamTypeArray[2]);
                }
                catch (Exception e)
                {
                    bEnd = true;
                }

                // When only the start fails, playback covers the ten minutes before the end: an
                // end of 12:30 gives a start of 12:20. If only the end fails, it stays now.
                if( (bStart == true) && (!bEnd) )
                {
                    TimeSpan ts = new TimeSpan(0, 10, 0);
                    StartDateTime = EndDateTime.Subtract(ts);                    
                }

                // These two fields are not guarded, so a playback spec with fewer than five fields
                // throws IndexOutOfRangeException here.
                iOverlapNumber = GetParseOverlapNumber(sStreamTypeArray[3]);
                iPlaybackSpeed = GetParsePlaybackSpeed(sStreamTypeArray[4]);
            }

            // A new session always opens media. A known session switches to CONTROL only for
            // playback, so a repeated live open sends REQ_MEDIA_OPEN again.
            MEDIA_COMMAND nMediaCmd = MEDIA_COMMAND.REQUEST;
            MobileSession m_Session = GetMediaSession(sServerMID);

            if (m_Session == null)
            {
                // m_sRtspSession and m_sRtspCseq stored here are used later by OnResponse to
                // address the native reply for this session.
                m_Session = new MobileSession();
                m_Session.m_sServerMID = sServerMID;
                m_Session.m_sUrlSuffix = sUrlSuffix;
                m_Session.m_sRtspSession = sSessionID;
                m_Session.m_StreamType = nStreamType;
                m_Session.m_StartDateTime = StartDateTime;
                m_Session.m_EndTime = EndDateTime;
                m_Session.m_iOverlapNumber = iOverlapNumber;
                m_Session.m_iPlaybackSpeed = iPlaybackSpeed;
                m_Session.m_sRtspCseq = sSeq;
                AddSession(m_Session);
            }
            else
            {
                if (nStreamType == STREAM_TYPE.STREAM_TYPE_PB)
                {
                    nMediaCmd = MEDIA_COMMAND.CONTROL;
                }

                // For a known session only the CSeq is refreshed; the stored speed is kept so the
                // CONTROL branch can compare it with the new one.
                m_Session.m_sRtspCseq = sSeq;
            }

            // Without a MAN_SYS input nothing is sent, but the buffer reset and first-frame flag
            // below still run.
            IManInput nmInput = GetInput(CommonLib.MAN_TYPE.MAN_SYS);
            if (nmInput != null)
            {
                // Suffix "2.1" gives activation index 3 and profile 1; a suffix without a dot
                // leaves the profile at 0, which later counts as profile 2.
                string[] sUriArray = sUrlSuffix.Split('.');
                uint nActivationIndex = 0;
                uint nProfileID = 0;

                if(sUriArray.Length > 0)
                {
                    nActivationIndex = GetActivationIndex(sUriArray[0]);
                }
                if (sUriArray.Length > 1)
                {
                    nProfileID = GetProfileIndex(sUriArray[1]);
                }
                Unit CamUnit = ObjectCenter.GetInstance().GetObjectFromActivationIndex(nActivationIndex);

                // On failure the reply uses REQ_MEDIA_CONTROL as its command text and carries the
                // error code; a session created above stays in m_lstSession.
                var nRet = CheckCamera(CamUnit, nStreamType);
                if (nRet != RES_CODE.RES_OK)
                {
                    RTSP_OnResponse(m_Session.m_sRtspSession, m_Session.m_sRtspCseq, REQ_TYPE.REQ_MEDIA_CONTROL.ToString(), nRet.ToString());
                    return (int)nRet;
                }

                StrgClientMan strgClientMan = StrgClientMan.GetInstance();
                uint nSrcParentUID = 0;
                uint nSrcUID = 0;

                // At this point CheckCamera has returned OK, so CamUnit is a Camera and both
                // nested conditions are always true.
                if (nRet == RES_CODE.RES_OK)
                {
                    if (nRet == RES_CODE.RES_OK)
                    {
                        nSrcParentUID = (uint)((Camera)CamUnit).m_nParentPID;
                        nSrcUID = (uint)((Camera)CamUnit).m_nUID;
                    }
                }

                CLIENT_PROTOCOL_TYPE nProtocol = CLIENT_PROTOCOL_TYPE.PROTOCOL_RTSP;
                if (nMediaCmd == MEDIA_COMMAND.REQUEST)
                {
                    RequestObj reqObj = new RequestObj();
                    CommonLib.Control.MediaReq media = new CommonLib.Control.MediaReq();
                    media.m_nMediaID = 0;
                    media.m_nParentUID = nSrcParentUID;
                    media.m_nUID = nSrcUID;
                    media.m_nPtclType = nProtocol;
                    // Profile 1 uses the first live video source and any other value uses the
                    // second; a source UID of 0 falls back to the camera's own UID.
                    if (nProfileID == 1)
                    {
                        media.m_nProfileID = 1;
                        media.m_nVideoUID = ((Camera)CamUnit).m_nLiveVideoSourceUID != 0 ? ((Camera)CamUnit).m_nLiveVideoSourceUID : CamUnit.m_nUID;
                    }
                    else
                    {
                        media.m_nProfileID = 2;
                        media.m_nVideoUID = ((Camera)CamUnit).m_nLiveVideoSource2UID != 0 ? ((Camera)CamUnit).m_nLiveVideoSource2UID : CamUnit.m_nUID;
                    }
                    media.m_nStreamType = nStreamType;
                    // Live streams send today's date as both range bounds. Playback forces profile
                    // 1 and video UID 0 and sends the parsed range.
                    if (nStreamType == STREAM_TYPE.STREAM_TYPE_LIVE)
                    {
                        media.m_tStart = DateTime.Today;
                        media.m_tEnd = DateTime.Today;
                    }
                    else
                    {
                        media.m_nProfileID = 1;
                        media.m_nVideoUID = 0;
                        media.m_tStart = StartDateTime;
                        media.m_tEnd = EndDateTime;
                    }

                    reqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
                    media.m_nStartRecID = 0;
                    // OnResponse uses this session ID to find the session again when the
                    // REQ_MEDIA_OPEN reply arrives.
                    reqObj.m_lSessionID = m_Session.m_nSessionID;
                    reqObj.m_nSeqID = strgClientMan.GetNextSeqID();
                    // The overlap number from the playback spec travels as the track ID.
                    media.m_nTrackID = iOverlapNumber;
                    NVRUtil.OutputDebugString(1, this, string.Format("PLAY MID[{0}],StreamType[{1}],UID[{2}],TrackID[{3}],StartTime[{4}]", media.m_nMediaID, media.m_nStreamType, media.m_nUID, media.m_nTrackID, media.m_tStart));
                    reqObj.m_lstData.Add(media);
                    CommonLib.IManager.DeleRequest deleRequest;
                    deleRequest = nmInput.Request;
                    deleRequest.Invoke(reqObj);
                }
                else if (nMediaCmd == MEDIA_COMMAND.CONTROL)
                {
                    // When the speed changes, two controls are sent in order: a CONTROL_PLAY_SPEED
                    // seek carrying the new range, then CONTROL_PLAY with the new speed and zero
                    // time_t bounds. With a stored speed of 1 and a request at 4, both are sent
                    // and 4 is stored, so a repeat at 4 takes the single-seek branch.
                    if (m_Session.m_iPlaybackSpeed != iPlaybackSpeed)
                    {
                        /*SEEK*/
                        RequestObj reqObj = new RequestObj();
                        CommonLib.Control.MediaCtrl media = new CommonLib.Control.MediaCtrl();
                        media.m_nUID = nSrcUID;
                        media.m_nParentUID = nSrcParentUID;
                        // m_nMID is the media ID stored when the open reply was processed in
                        // OnResponse.
                        media.m_lstMediaID.Add(m_Session.m_nMID);
                        media.m_nControl = MEDIA_CONTROL.CONTROL_PLAY_SPEED;
                        media.m_tStart = StartDateTime;
                        media.m_tEnd = EndDateTime;
                        NVRUtil.OutputDebugString(1, this, "MediaConrol PLAY Seek");
                        media.m_nRecID = 0;

                        reqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CONTROL;
                        reqObj.m_lSessionID = m_Session.m_nSessionID;
                        reqObj.m_nSeqID = strgClientMan.GetNextSeqID();
                        media.m_nTrackID = iOverlapNumber;
                        reqObj.m_lstData.Add(media);
                        CommonLib.IManager.DeleRequest deleRequest;
                        deleRequest = nmInput.Request;
                        deleRequest.Invoke(reqObj);

                        /*SPEED*/
                        RequestObj reqObj2 = new RequestObj();
                        CommonLib.Control.MediaCtrl media2 = new CommonLib.Control.MediaCtrl();
                        media2.m_nUID = nSrcUID;
                        media2.m_nParentUID = nSrcParentUID;
                        media2.m_lstMediaID.Add(m_Session.m_nMID);
                        media2.m_nControl = MEDIA_CONTROL.CONTROL_PLAY;
                        media2.m_nSpeed = iPlaybackSpeed;
                        // Stored before sending, so OnMedia stamps the new speed on frames from
                        // this point on.
                        m_Session.m_iPlaybackSpeed = iPlaybackSpeed;
                        media2.m_tStart = NVRUtil.ConvertTimeTToDateTime(0, DateTimeKind.Utc);
                        media2.m_tEnd = NVRUtil.ConvertTimeTToDateTime(0, DateTimeKind.Utc);
                        NVRUtil.OutputDebugString(1, this, "MediaConrol PLAY Speed:" + iPlaybackSpeed);
                        media2.m_nRecID = 0;

                        reqObj2.m_nCommand = REQ_TYPE.REQ_MEDIA_CONTROL;
                        reqObj2.m_lSessionID = m_Session.m_nSessionID;
                        reqObj2.m_nSeqID = strgClientMan.GetNextSeqID();
                        media2.m_nTrackID = iOverlapNumber;
                        reqObj2.m_lstData.Add(media2);
                        deleRequest = nmInput.Request;
                        deleRequest.Invoke(reqObj2);
                    }
                    else
                    {
                        // Same speed: a single CONTROL_PLAY_SPEED at speed 1 with the new range,
                        // and the session keeps that range.
                        RequestObj reqObj = new RequestObj();
                        CommonLib.Control.MediaCtrl media = new CommonLib.Control.MediaCtrl();
                        media.m_nUID = nSrcUID;
                        media.m_nParentUID = nSrcParentUID;
                        media.m_lstMediaID.Add(m_Session.m_nMID);
                        media.m_nControl = MEDIA_CONTROL.CONTROL_PLAY_SPEED;
                        media.m_nSpeed = 1;
                        media.m_tStart = StartDateTime;
                        media.m_tEnd = EndDateTime;
                        m_Session.m_StartDateTime = StartDateTime;
                        m_Session.m_EndTime = EndDateTime;
                        NVRUtil.OutputDebugString(1, this, "MediaConrol SEEK");
                        media.m_nRecID = 0;

                        reqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CONTROL;
                        reqObj.m_lSessionID = m_Session.m_nSessionID;
                        reqObj.m_nSeqID = strgClientMan.GetNextSeqID();
                        media.m_nTrackID = iOverlapNumber;
                        reqObj.m_lstData.Add(media);
                        CommonLib.IManager.DeleRequest deleRequest;
                        deleRequest = nmInput.Request;
                        deleRequest.Invoke(reqObj);
                    }
                    // Control requests are answered OK immediately without waiting for a reply;
                    // opens are answered from OnResponse instead.
                    RTSP_OnResponse(m_Session.m_sRtspSession, m_Session.m_sRtspCseq, REQ_TYPE.REQ_MEDIA_CONTROL.ToString(), RES_CODE.RES_OK.ToString());
                }
            }

            // Emptying the buffer and setting m_bFirstFrame makes OnMedia drop frames until the
            // next video I-frame, so the client restarts on a decodable frame.
            m_Session.ClearMediaBuffer();
            m_Session.m_bFirstFrame = true;
            NVRUtil.OutputDebugString(1, this, "callback_OnResponseMediaID SUrlSuffix:" + sUrlSuffix + " ServerMID : "+ sServerMID );
            // A full garbage collection is forced after each native callback.
            GC.Collect();
                        
            return 0;
        }

        /// <summary>
        /// Every native media event closes the session that has this server media ID.
        /// </summary>
        private int callback_OnEventMedia(string sServerMID_, IntPtr nParam, IntPtr nParam2)
        {
            callback_OnReqMediaClose(sServerMID_);
            NVRUtil.OutputDebugString(1, this, "callback_OnEventMedia nServerMID : " + sServerMID_);
            GC.Collect();
            return 0;
        }
        
        /// <summary>
        /// Reads a 32-bit integer from the native pointer, logs it, and returns RES_OK.
        /// </summary>
        private int callback_OnConvertUID2VID(IntPtr nUID_)
        {
            int nUID = Marshal.ReadInt32(nUID_);
            NVRUtil.OutputDebugString(1, this, "callback_OnConvertUID2VID nUID:" + nUID);
            GC.Collect();
            return (int)RES_CODE.RES_OK;
        }

        /// <summary>
        /// Closes the first session with this server media ID: it sends REQ_MEDIA_CLOSE, drops the
        /// matching control session, closes the media session and removes it. An unknown ID does
        /// nothing and returns 0.
        /// </summary>
        private int callback_OnReqMediaClose(string sServerMID_)
        {            
            foreach (MobileSession e in m_lstSession)
            {
                if (e.m_sServerMID == sServerMID_)
                {               
                    IManInput nmInput = GetInput(CommonLib.MAN_TYPE.MAN_SYS);
                    if (nmInput != null)
                    {
                        RequestObj reqObj = new RequestObj();
                        CommonLib.Control.MediaReq nmob_media = new CommonLib.Control.MediaReq();
                        int res_code = (int)CommonLib.RES_CODE.RES_OK;
                        string[] sUriArray = e.m_sUrlSuffix.Split('.');
                        uint nActivationIndex = 0;
                        uint nProfileID = 0;

                        if (sUriArray.Length > 0)
                        {
                            // Parse failures only log, leaving activation index or profile at 0.
                            try
                            {
                                nActivationIndex = uint.Parse(sUriArray[0]) + 1;
                            }
                            catch (System.Exception ex)
                            {
                                NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] urlSuffix 1");
                            }
                        }
                        if (sUriArray.Length > 1)
                        {
                            try
                            {
                                nProfileID = uint.Parse(sUriArray[1]);
                            }
                            catch (System.Exception ex)
                            {
                                NVRUtil.OutputDebugString(1, this, "[DllRtspMan] [ERR] urlSuffix 2");
                            }
                        }
                        Unit CamUnit = ObjectCenter.GetInstance().GetObjectFromActivationIndex(nActivationIndex);
                        // If no camera is found, this returns before the close request is sent and
                        // before the session is removed from the list.
                        if (CamUnit == null)
                        {
                            res_code = (int)CommonLib.RES_CODE.RES_ERR_NOT_FOUND_CAMERA;
                            return res_code;
                        }
                        if (CamUnit.GetType() != typeof(Camera))
                        {
                            res_code = (int)CommonLib.RES_CODE.RES_ERR_INVALID_UNIT_TYPE;
                        }

                        nmob_media.m_nMediaID = e.m_nMID;
                        nmob_media.m_nParentUID = (uint)(res_code == (int)CommonLib.RES_CODE.RES_OK ? (int)((Camera)CamUnit).m_nParentPID : 0);
                        nmob_media.m_nUID = (uint)(res_code == (int)CommonLib.RES_CODE.RES_OK ? (int)((Camera)CamUnit).m_nUID : 0);
                        nmob_media.m_nStreamType = e.m_StreamType;
                        nmob_media.m_nPtclType = (CLIENT_PROTOCOL_TYPE)CLIENT_PROTOCOL_TYPE.PROTOCOL_RTSP;
                        if (nProfileID == 1)
                        {
                            nmob_media.m_nProfileID = 1;
                            nmob_media.m_nVideoUID = ((Camera)CamUnit).m_nLiveVideoSourceUID != 0 ? ((Camera)CamUnit).m_nLiveVideoSourceUID : CamUnit.m_nUID;
                        }
                        else
                        {
                            nmob_media.m_nProfileID = 2;
                            nmob_media.m_nVideoUID = ((Camera)CamUnit).m_nLiveVideoSource2UID != 0 ? ((Camera)CamUnit).m_nLiveVideoSource2UID : CamUnit.m_nUID;
                        }

                        reqObj.m_lSessionID = e.m_nSessionID;
                        reqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                        reqObj.m_nSeqID = StrgClientMan.GetInstance().GetNextSeqID();
                        reqObj.m_lstData.Add(nmob_media);
                        CommonLib.IManager.DeleRequest deleRequest;
                        deleRequest = nmInput.Request;
                        deleRequest.Invoke(reqObj);
                    }

                    NVRUtil.OutputDebugString(1, this, "[W.S][RTSP] CloseControlSession Start.");
                    // The break after removal is required: changing m_lstSession while its foreach
                    // enumerator continues would throw InvalidOperationException.
                    CloseControlSession(e.m_sRtspSession);
                    e.Close();

                    NVRUtil.OutputDebugString(1, this, "[W.S][RTSP] callback_OnReqMediaClose ServerMID:" + e.m_sServerMID);
                    m_lstSession.Remove(e);
                    break;
                }
            }
            return 0;
        }

        /// <summary>
        /// Removes the first control session with this RTSP session ID; the break right after
        /// Remove keeps the foreach enumerator from being advanced over a modified list.
        /// </summary>
        public void CloseControlSession(string sSessionID)
        {
            foreach (MobileControlSession e in m_lstControlSession)
            {
                if(e.m_sRtspSession == sSessionID)
                {
                    NVRUtil.OutputDebugString(1, this, "[W.S][RTSP] CloseControlSession:" + sSessionID + " End.");
                    m_lstControlSession.Remove(e);                    
                    break;
                }
            }
        }
        /// <summary>
        /// A register-policy request sets the port from the first data item as NetworkInfo, or uses
        /// the default when the list is empty, and then restarts the server. Unregister only stops
        /// it. Every command returns RES_OK.
        /// </summary>
        public override int Request(RequestObj reqObj)
        {
            switch (reqObj.m_nCommand)
            {
                case REQ_TYPE.REQ_EVENTLOG_REGISTER_POLICY:
                    {
                        if (reqObj.m_lstData.Count > 0)
                        {
                            m_nRTSPPort = (reqObj.m_lstData[0] as NetworkInfo).m_nRTSPPort;
                        }
                        else
                        {
                            m_nRTSPPort = DEF_NETWORK.DEFAULT_RTSP_PORT;
                        }
                        StopService();
                        StartService();
                    }
                    break;
                case REQ_TYPE.REQ_EVENTLOG_UNREGISTER_POLICY:
                    StopService();
                    break;
                default:
                    break;

            }
            return (int)RES_CODE.RES_OK;
        }

        /// <summary>
        /// Grants access only if the camera named in the URI exists, the user (other than the one
        /// named "admin") has that camera's UID in the authorised list, and the capability bits fit
        /// the stream type. For example, live video from a covert camera needs both CAP_LIVE_STREAM
        /// and CAP_COVERT.
        /// </summary>
        public bool CheckPermission(STREAM_TYPE sType, User user)
        {
            bool bR = false;
            Camera nCam = GetCamera(user.m_strUri);
            if(nCam == null)
            {
                NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : not found camera"));
                return false;
            }

            // Check Authorized Camera (without 'admin')
            if (user.m_strName != "admin")
            {
                foreach (uint nUID in user.m_lstAuthCameraUID)
                {
                    // Authorised UIDs are stored as uint and compared as int against the camera's
                    // UID.
                    int nUIDint = (int)nUID;
                    if (nUIDint == nCam.m_nUID)
                    {
                        bR = true;
                        break;
                    }
                }
                if (!bR)
                {
                    NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : not found AuthCamera({0})", nCam.m_nUID));
                    return false;
                }
            }

            // Check Authorized Permission
            switch (sType)
            {
                case STREAM_TYPE.STREAM_TYPE_LIVE:
                    {
                        if (((int)user.m_nFuncPermission & (int)USER_CAP.CAP_LIVE_STREAM) == 0)
                        {
                            NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : user.m_nFuncPermission({0})", USER_CAP.CAP_LIVE_STREAM));
                            return false;
                        }
                        if (nCam.m_bCovert != 0)
                        {
                            if (((int)user.m_nFuncPermission & (int)USER_CAP.CAP_COVERT) == 0)
                            {
                                NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : user.m_nFuncPermission({0})", USER_CAP.CAP_COVERT));
                                return false;
                            }
                        }
                    }
                    break;
                case STREAM_TYPE.STREAM_TYPE_PB:
                case STREAM_TYPE.STREAM_TYPE_PB_DOWNLOAD:
                    {
                        if (((int)user.m_nFuncPermission & (int)USER_CAP.CAP_PLAYBACK) == 0)
                        {
                            NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : user.m_nFuncPermission({0})", USER_CAP.CAP_PLAYBACK));
                            return false;
                        }
                        if (nCam.m_bCovert != 0)
                        {
                            if (((int)user.m_nFuncPermission & (int)USER_CAP.CAP_COVERT_PB) == 0)
                            {
                                NVRUtil.OutputDebugString(1, this, string.Format("[RTSP] CheckPermission Failed : user.m_nFuncPermission({0})", USER_CAP.CAP_COVERT_PB));
                                return false;
                            }
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Parses a comma-separated command from the native side. CLIENT_LOGIN carries session,
        /// CSeq, name, realm, nonce, method, URI and digest response, in that order. MEDIA_OPEN
        /// carries URL suffix, server media ID, session ID, CSeq and then the stream-type spec.
        /// Other commands are ignored, and RES_OK is returned in every case.
        /// </summary>
        private int callback_OnRequest(string sLoginParam)
        {
            RES_CODE nResCode = RES_CODE.RES_OK;
            string[] sLoginParamArray = sLoginParam.Split(',');
            int ix = 0;

            NVRUtil.OutputDebugString(1, this, "callback_OnRequest Param (" + sLoginParamArray[0] + ")");
            
            {   
                string sCmd = sLoginParamArray[ix++];
                if(sCmd == "CLIENT_LOGIN")
                {
                    // The control session is listed before the request is sent, so the
                    // authentication reply can find it by m_nSessionID.
                    MobileControlSession m_Session = new MobileControlSession();
                    m_Session.m_sRtspSession = sLoginParamArray[ix++];
                    m_Session.m_sRtspCseq = sLoginParamArray[ix++];
                    m_lstControlSession.Add(m_Session);

                    IManInput nmInput = GetInput(CommonLib.MAN_TYPE.MAN_SYS);
                    if (nmInput != null)
                    {
                        if (sCmd == "CLIENT_LOGIN")
                        {
                            RequestObj reqObj = new RequestObj();
                            m_Session.m_User = new User();

                            reqObj.m_lSessionID = m_Session.m_nSessionID;
                            reqObj.m_nCommand = REQ_TYPE.REQ_USER_AUTHENTIC;
                            reqObj.m_nSeqID = StrgClientMan.GetInstance().GetNextSeqID();

                            m_Session.m_User.m_strName = sLoginParamArray[ix++];
                            // No password is passed; the RTSP digest fields (realm, nonce, method,
                            // URI and response) are forwarded for verification instead.
                            m_Session.m_User.m_strPassword = "";
                            m_Session.m_User.m_strRealm = sLoginParamArray[ix++];
                            m_Session.m_User.m_strNonce = sLoginParamArray[ix++];
                            m_Session.m_User.m_strCommand = sLoginParamArray[ix++];
                            m_Session.m_User.m_strUri = sLoginParamArray[ix++];
                            m_Session.m_User.m_strResponse = sLoginParamArray[ix++];
                            m_Session.m_User.m_loginMode = LOGIN_MODE.RTSP;
                            reqObj.m_lstData.Add(m_Session.m_User);

                            try
                            {
                                // Codec information is requested only when the fourth '/' segment
                                // of the URI is a plain unsigned number. A suffix such as "3.1"
                                // makes ToUInt32 throw, which is logged, and the request goes out
                                // without it.
                                string[] sUri = m_Session.m_User.m_strUri.Split('/');
                                uint nActivationIndex = System.Convert.ToUInt32(sUri[3]) + 1;
                                CommonLib.Control.VideoGetInfo nVideoGetInfo = new CommonLib.Control.VideoGetInfo();
                                Camera nCam = ObjectCenter.GetInstance().GetObjectFromActivationIndex(nActivationIndex) as Camera;

                                if (nCam != null)
                                {
                                    // Asks for information on the camera's second live video
                                    // source; OnResponse reads it as the second data item of the
                                    // reply.
                                    nVideoGetInfo.m_nUID = nCam.m_nLiveVideoSource2UID;
                                    reqObj.m_lstData.Add(nVideoGetInfo);
                                }
                            }
                            catch (System.Exception ex)
                            {
                                NVRUtil.OutputDebugString(1, this, "[Exception] Get ActivatedIndex." + ex);
                            }
                            

                            CommonLib.IManager.DeleRequest deleRequest;
                            deleRequest = nmInput.Request;
                            deleRequest.Invoke(reqObj);
                        }
                        else
                        {
                            NVRUtil.OutputDebugString(1, this, "Invalid sCommand" + sCmd);
                        }
                    }
                }
                else if (sCmd == "MEDIA_OPEN")
                {
                    try
                    {
                        string sUrlSuffix = sLoginParamArray[ix++];
                        string sServerMID = sLoginParamArray[ix++];
                        string sSessionID = sLoginParamArray[ix++];
                        string sSeq = sLoginParamArray[ix++];
                        string sStreamType = sLoginParamArray[ix++];
                        // The stream-type spec itself contains commas, so the remaining fields are
                        // joined back together. For "MEDIA_OPEN,2.1,m,s,5,PLAYBACK,a,b,0,1" the
                        // spec becomes "PLAYBACK,a,b,0,1".
                        for(int j = ix ; j < sLoginParamArray.Length; ++j)
                        {
                            sStreamType += ",";
                            sStreamType += sLoginParamArray[j];
                        }

                        OnRequestMediaOpen(sUrlSuffix, sServerMID, sSessionID, sStreamType, sSeq);                        
                    }
                    catch (System.Exception e)
                    {
                        // Any failure while parsing or opening is logged together with the raw
                        // parameter text and not rethrown.
                        NVRUtil.OutputDebugString(1, this, "Invalid Request : "+sLoginParam);
                    }
                }                
            }
            
            GC.Collect();
            return (int)nResCode;
        }

        /// <summary>
        /// Relays replies to the native side: authentication results go to the control session and
        /// open results go to the media session, each matched by m_nSessionID under a lock on its
        /// list. Close replies are only logged.
        /// </summary>
        public override int OnResponse(RequestObj resObj)
        {
            switch (resObj.m_nCommand)
            {
                case REQ_TYPE.REQ_USER_AUTHENTIC:
                    {
                        lock (m_lstControlSession)
                        {
                            foreach (MobileControlSession nmob_media in m_lstControlSession)
                            {
                                if (nmob_media.m_nSessionID == resObj.m_lSessionID)
                                {
                                    RES_CODE nResCode = RES_CODE.RES_OK;
                                    User nUser = (User)resObj.m_lstData[0];
                                    // The stream type comes from the URI stored at login, while
                                    // the permissions are checked on the user object returned in
                                    // the reply.
                                    STREAM_TYPE nsType = GetParseStreamType(nmob_media.m_User.m_strUri);
                                    bool bCheckPermission = CheckPermission(nsType, nUser);
                                    string sMsg = resObj.m_nResCode.ToString();
                                    // Only a successful authentication is downgraded to FORBIDDEN;
                                    // a failure code from the system manager passes through
                                    // unchanged.
                                    if (!bCheckPermission && resObj.m_nResCode == RES_CODE.RES_OK)
                                    {
                                        sMsg = RES_CODE.RES_ERR_FORBIDDEN.ToString();
                                    }

                                    // The current codec ID and resolution value are 1-based, and 0
                                    // is kept as index 0. A codec ID of 2 and a resolution of 3
                                    // select codec index 1 and resolution index 2, giving
                                    // "RES_OK,<codec>,W:<w>,H:<h>".
                                    if (resObj.m_lstData.Count >= 2)
                                    {
                                        CommonLib.Control.VideoGetInfo nVideoVideoGet = resObj.m_lstData[1] as CommonLib.Control.VideoGetInfo;
                                        if (nVideoVideoGet.m_nCodecCount > 0)
                                        {
                                            int nCurCodecID = 0;
                                            if (nVideoVideoGet.m_nCurrentCodecID > 0)
                                            {
                                                nCurCodecID = nVideoVideoGet.m_nCurrentCodecID - 1;
                                            }
                                            int nResolutionValue = nVideoVideoGet.m_lstCodecInfo[nCurCodecID].m_nResolutionValue;
                                            if (nResolutionValue > 0)
                                            {
                                                nResolutionValue--;
                                            }
                                            CommonLib.CODEC_TYPE nCurCodecType = nVideoVideoGet.m_lstCodecInfo[nCurCodecID].m_CodecType;
                                            CommonLib.Control.CameraResolution nCamResolution = nVideoVideoGet.m_lstCodecInfo[nCurCodecID].m_lstResolutionInfo[nResolutionValue];

                                            sMsg += "," + nCurCodecType.ToString();
                                            sMsg += ",W:" + nCamResolution.m_nWidth;
                                            sMsg += ",H:" + nCamResolution.m_nHeight;
                                        }
                                    }
                                    
                                    RTSP_OnResponse(nmob_media.m_sRtspSession, nmob_media.m_sRtspCseq
                                            , resObj.m_nCommand.ToString(), sMsg);

                                    NVRUtil.OutputDebugString(1, this, string.Format("OnResponse {0} : m_nSessionID({1}), m_sUrlSuffix({2}), ResCode({3}) ", resObj.m_nCommand, nmob_media.m_sRtspSession, nmob_media.m_sRtspCseq, resObj.m_nResCode));
                                    break;
                                }
                            }
                        }

                    }
                    break;
                case REQ_TYPE.REQ_MEDIA_OPEN:
                    lock (m_lstSession)
                    {
                        foreach (MobileSession e in m_lstSession)
                        {
                            if (e.m_nSessionID == resObj.m_lSessionID)
                            {
                                CommonLib.Control.MediaReq media = (CommonLib.Control.MediaReq)resObj.m_lstData[0];
                                // Storing the media ID lets OnMedia route frames to this session
                                // and lets control requests name the media.
                                e.m_nMID = media.m_nMediaID;
                                int start = NVRUtil.ConvertDateTimeToTimeT(media.m_tStart);
                                int end = NVRUtil.ConvertDateTimeToTimeT(media.m_tEnd);
                                string sMsg = resObj.m_nResCode.ToString();
                                // The reply appends the granted range as time_t values, for
                                // example "RES_OK,<start>,<end>".
                                sMsg += string.Format(",{0},{1}", start, end);
                                RTSP_OnResponse(e.m_sRtspSession, e.m_sRtspCseq, resObj.m_nCommand.ToString(), sMsg);
                                
                                NVRUtil.OutputDebugString(1, this, string.Format("OnResponse MEDIA OPEN : m_nSessionID({0}), m_nMID({1}), m_sServerMID({2}), m_sUrlSuffix({3})", e.m_nSessionID, e.m_nMID, e.m_sServerMID, e.m_sUrlSuffix));
                                break;
                            }
                        }
                    }
                    break;
                case REQ_TYPE.REQ_MEDIA_CLOSE:
                    NVRUtil.OutputDebugString(1, this, "OnResponse MEDIA CLOSE");                    
                    break;
            }
            return (int)RES_CODE.RES_OK;
        }

        /// <summary>
        /// Routes a frame to the first session whose media ID matches. Until a video I-frame
        /// arrives after a reset, every frame, including audio, is dropped; after that, video and
        /// audio go to the session's buffers, stamped with the session's playback speed.
        /// </summary>
        public override int OnMedia(MediaObj medObj)
        {
            lock(m_lstSession)
            {
                foreach (MobileSession e in m_lstSession)
                {
                    if (medObj.m_nMediaID == e.m_nMID)
                    {
                        if (e.m_bFirstFrame)
                        {
                            if ((medObj.m_nFrameType == FRAME_TYPE.FRAME_TYPE_I) && (medObj.m_nMediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO))
                            {
                                e.m_bFirstFrame = false;
                                NVRUtil.OutputDebugString(1, this, string.Format("RTSP OnMedia Width({0}), Height({1})", medObj.m_nWidth, medObj.m_nHeight));
                            }
                        }
                        // Control Speed ... 
                        medObj.m_nSpeed = e.m_iPlaybackSpeed;
                        if (!e.m_bFirstFrame)
                        {
                            switch (medObj.m_nMediaType)
                            {
                                case MEDIA_TYPE.MEDIA_TYPE_VIDEO:
                                    e.AddVidio(ref medObj);
                                    break;
                                case MEDIA_TYPE.MEDIA_TYPE_AUDIO:
                                    e.AddAudio(ref medObj);
                                    break;
                                default:
                                    break;
                            }
                        }
                        
                        break;
                    }
                }
            }
            return (int)RES_CODE.RES_OK;
        }

        /// <summary>
        /// Events from the system manager are not handled here and only report RES_OK.
        /// </summary>
        public override int OnEvent(EventObj eventObj)
        {
            return (int)RES_CODE.RES_OK;
        }

    }
}
