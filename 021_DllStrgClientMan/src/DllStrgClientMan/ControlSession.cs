/*
 * Turns each command arriving on a client's control connection into a RequestObj and passes it to
 * the StrgClientMan singleton through Request. A command arrives either as a fixed binary struct,
 * read through raw pointer offsets, or as an XML body parsed out of the received packet; in both
 * cases the RequestObj carries this session's ID and the client's sequence number from the command
 * header. Handlers for the XML form also mark the request as PTCL_XML. The session holds the
 * logged-in User, a locked list of camera UIDs with active talk, a locked queue of pending
 * requests that RequestEx drains, and a heartbeat tick that IsExpiredHeartBeat checks. Logout and
 * media info are answered directly with BeginSendEx, and on disconnect talk is stopped and child
 * sessions are closed.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonUtil;
using DataMan.Utility;
using Microsoft.Win32;
using NetServerLib;
using NiwLib.Utility;
using NiwLib.NiwInfo;

namespace DllStrgClientMan
{
    public partial class ControlSession : NetServerLib.BaseSession, IDisposable
    {
        /// <summary>
        /// Passed with the packet buffer to every XMLHelper built from a received packet in this
        /// class, so every XML handler depends on it. It is static and not readonly, so an
        /// assignment changes it for every ControlSession and subclass at once.
        /// </summary>
        static protected int HEADER_SIZE = (int)38;
        /// <summary>
        /// Holds the name and password from the latest login, overwritten on each login.
        /// GetDataSearchTokenCount reads its m_nFuncPermission across all sessions, which is why
        /// the field is public.
        /// </summary>
        public User m_User;
        /// <summary>
        /// UIDs of cameras for which this session has started talk, guarded by locking on the list
        /// itself. AddTalkUID does not check for duplicates, so the same UID can appear twice and
        /// then needs two stop requests to be removed fully.
        /// </summary>
        protected List<uint> m_lstTalkUID;
        /// <summary>
        /// Requests waiting to be forwarded by RequestEx. It is guarded by Monitor on the queue
        /// object itself, and OnConnected empties it.
        /// </summary>
        protected Queue<RequestObj> m_ReqQueue;
        /// <summary>
        /// Created signaled and used as a non-blocking gate in RequestEx, so that only one thread
        /// at a time drains the request queue.
        /// </summary>
        protected AutoResetEvent m_ReqEvent;

        /// <summary>
        /// Counted by GetDataSearchTokenCount only while it is above zero. The constructor and
        /// OnConnected reset it to 0, so a reconnected session does not hold a search token.
        /// </summary>
        protected int m_nSearchCount;
        /// <summary>
        /// Tick count of the last sign of life, set on connect and on each XML heartbeat.
        /// IsExpiredHeartBeat compares it against the current tick.
        /// </summary>
        protected uint m_tHeartbeat;
        /// <summary>
        /// Until SetProtocolType is called, this holds the enum's zero value, as for any enum
        /// field.
        /// </summary>
        protected NIW_PROTOCOL_TYPE m_protocolType;

        /// <summary>
        /// Only initializes the fields; networking state is set later in OnConnected. The event
        /// starts signaled so that the first RequestEx call can drain the queue at once.
        /// </summary>
        public ControlSession(Socket Sock)
        : base(Sock)
        {
            m_nSearchCount = 0;
            m_tHeartbeat = 0;
            m_User = new User();
            m_lstTalkUID = new List<uint>();
            m_ReqQueue = new Queue<RequestObj>();
            m_ReqEvent = new AutoResetEvent(true);
        }

        /// <summary>
        /// Creates an XMLHelper over the whole received buffer with HEADER_SIZE as the second
        /// argument and returns its root element. The helper is also handed back through the ref
        /// parameter, so callers such as Req_LogInXML can read the full document and not just the
        /// root element.
        /// </summary>
        protected XElement GetElement(RecvPacket packet, ref XMLHelper xmlHelper)
        {
            XElement element = null;

            xmlHelper = new XMLHelper(packet.Buffer, HEADER_SIZE);
            if (xmlHelper != null)
                element = xmlHelper.GetRootElement();
            return element;
        }

        /// <summary>
        /// Same as GetElement, except that true is passed as the third argument of the XMLHelper
        /// constructor.
        /// </summary>
        protected XElement GetElementExtra(RecvPacket packet, ref XMLHelper xmlHelper)
        {
            XElement element = null;

            xmlHelper = new XMLHelper(packet.Buffer, HEADER_SIZE, true);
            if (xmlHelper != null)
                element = xmlHelper.GetRootElement();
            return element;
        }

        /// <summary>
        /// Copies the smaller of the two sizes from aPackData, starting at offset, into the
        /// unmanaged memory at *vnp. For example, receiver 100 and sender 120 copies 100 bytes, so
        /// a larger sender struct is cut short. Receiver 120 and sender 100 also copies 100 bytes
        /// and leaves the last 20 bytes of the receiver as they were. Marshal.Copy throws if offset
        /// plus the copied length runs past the end of the array.
        /// </summary>
        unsafe protected void CopyPacketToVNPStruct(byte[] aPackData, int offset, IntPtr* vnp, int sizeReceiver, int sizeSender)
        {
            if (sizeReceiver >= sizeSender)
                Marshal.Copy(aPackData, offset, *vnp, sizeSender);
            else
                Marshal.Copy(aPackData, offset, *vnp, sizeReceiver);
        }

        /// <summary>
        /// Runs when a connection opens. It sets both socket buffers to 65536 bytes and restarts
        /// the heartbeat clock, so IsExpiredHeartBeat cannot report expiry before the client has
        /// had 60 seconds. It also drops any requests still queued from an earlier connection.
        /// </summary>
        public override void OnConnected(int nErrCode, object state)
        {
            nSendSockBufferSize = 64 * 1024;
            nRecvSockBufferSize = 64 * 1024;
            m_tHeartbeat = BaseSession.GetTickCount();
            m_nSearchCount = 0;
            // Takes the same lock that PushReqQueue and PopReqQueue use, so clearing cannot
            // interleave with an enqueue or dequeue.
            Monitor.Enter(m_ReqQueue);
            m_ReqQueue.Clear();
            Monitor.Exit(m_ReqQueue);
        }

        /// <summary>
        /// Tears down in a fixed order: this session's media requests are deleted first, then a
        /// stop-talk request is sent for every tracked talk UID, then child sessions are
        /// disconnected.
        /// </summary>
        public override void OnDisConnected()
        {
            DeleteAllMediaRequest();
            // The lock is held across the whole loop, including each Request call, so AddTalkUID
            // and DeleteTalkUID on other threads wait until every stop request has been handed
            // off.
            Monitor.Enter(m_lstTalkUID);
            foreach (uint talkUID in m_lstTalkUID)
            {
                // A UID whose object is no longer in ObjectCenter gets no stop request, but it is
                // still removed by the Clear below.
                Unit unit = ObjectCenter.GetInstance().GetObject(talkUID);
                if (unit != null)
                {
                    MediaTalkCtrl data = new MediaTalkCtrl();
                    byte[] OID = data.m_btOID;
                    // Fills the OID bytes of the stop request from the camera. The length comes
                    // from the destination array, so the camera's OID must be at least that long.
                    Buffer.BlockCopy(((Camera)unit).m_byteOID, 0, OID, 0, OID.Length);
                    data.m_nUID = unit.m_nUID;
                    data.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_STOP_TALK;

                    RequestObj request = new RequestObj();
                    request.m_lSessionID = (ushort)m_nSessID;
                    request.m_nCommand = REQ_TYPE.C_REQ_TYPE_TALK_CONTROL;
                    // No client packet triggered this request, so it takes a fresh sequence ID
                    // from the manager instead of a header's snSeq.
                    request.m_nSeqID = StrgClientMan.GetInstance().GetNextSeqID();
                    request.m_lstData.Add(data);
                    StrgClientMan.GetInstance().Request(request);
                }
            }
            m_lstTalkUID.Clear();
            Monitor.Exit(m_lstTalkUID);

            // Every session registered with this session's ID as its parent is disconnected, so
            // child sessions do not outlive their control connection.
            List<BaseSession> list = StrgClientMan.GetInstance().GetSessionListWithParentSessID(m_nSessID);
            if (list != null)
            {
                foreach (BaseSession session in list)
                {
                    session.DisConnect();
                }
            }
        }

        /// <summary>
        /// Logs only: the session is not closed and the pending send is not dropped here.
        /// </summary>
        public override void OnBlockSendBuffer()
        {
            NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[ERROR] Control Response Buffer Full"));
        }

        /// <summary>
        /// Marks the header as carrying a VNP_PTR payload, serializes the XML to bytes and hands
        /// the header and bytes to the byte-array BeginSendEx overload. The type must be set before
        /// that call, because the header is sent from there.
        /// </summary>
        unsafe protected void BeginSendEx(evt_header_tag* pHeader, XMLHelper xmlhelper)
        {
            pHeader->pvnp_type = (short)DATA_TYPE.VNP_PTR;
            byte[] aBuff = xmlhelper.XmlToArray();
            BeginSendEx(pHeader, aBuff);
        }

        /// <summary>
        /// Sends the XML bytes followed directly by aBuffer as one payload, joined by SumArray, so
        /// the receiver finds the binary data right after the XML body.
        /// </summary>
        unsafe protected void BeginSendEx(cmd_header_tag* pHeader, XMLHelper xmlhelper, byte[] aBuffer)
        {
            pHeader->pvnp_type = (short)DATA_TYPE.VNP_PTR;
            byte[][] abRetData = new byte[2][];
            abRetData[0] = xmlhelper.XmlToArray();
            abRetData[1] = aBuffer;
            byte[] aBuff = XMLHelper.SumArray(abRetData);
            BeginSendEx(pHeader, aBuff);
        }

        /// <summary>
        /// Same as the event-header overload, but for command replies built on a cmd_header_tag.
        /// </summary>
        unsafe protected void BeginSendEx(cmd_header_tag* pHeader, XMLHelper xmlhelper)
        {
            pHeader->pvnp_type = (short)DATA_TYPE.VNP_PTR;
            byte[] aBuff = xmlhelper.XmlToArray();
            BeginSendEx(pHeader, aBuff);
        }

        /// <summary>
        /// Reads the binary login struct: the user name is a C string at byte 0 and the password a
        /// C string at byte 65. It then queues a check-id request carrying m_User, with the
        /// client's sequence number so the reply can be matched.
        /// </summary>
        unsafe protected int Req_LogIn(cmd_header_tag* pHeader, vnp_req_login_tag* pReq, NIW_PROTOCOL_TYPE protocolType)
        {
            // Writes into the session's own User object, so values from an earlier login on this
            // connection are replaced.
            NVRUtil.ConvertCharToString((sbyte*)pReq, ref m_User.m_strName);
            NVRUtil.ConvertCharToString((sbyte*)(pReq) + 65, ref m_User.m_strPassword);

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_CHECK_ID;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(m_User);
            // The protocol type is set only for PTCL_XML; for any other value the RequestObj keeps
            // whatever default it was built with.
            if (protocolType == NIW_PROTOCOL_TYPE.PTCL_XML)
                request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Reads the login from XML. The id and password attributes are read from the root element,
        /// while the is_password_encryption flag is read from the document's root.
        /// </summary>
        unsafe protected int Req_LogInXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            m_User.m_strName = XMLHelper.GetAttribute(element, "id");
            XAttribute isPasswordEncryption = xmlHelper.Document.Root.Attribute("is_password_encryption");
            // The password is decrypted when the flag is absent or equal to 1, and taken as plain
            // text for any other number. For example, "0" gives plain text and no attribute gives
            // decryption. A non-numeric flag makes Convert.ToInt32 throw FormatException out of
            // this handler.
            if (isPasswordEncryption == null || Convert.ToInt32(isPasswordEncryption.Value) == 1)
                m_User.m_strPassword = Encrypt.DecryptString(XMLHelper.GetAttribute(element, "password"));
            else
                m_User.m_strPassword = XMLHelper.GetAttribute(element, "password");

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_CHECK_ID;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(m_User);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Answers logout directly with a header-only reply of total size 0 and forwards nothing to
        /// the manager. m_User is not cleared here.
        /// </summary>
        unsafe protected int Req_LogOut(cmd_header_tag* pHeader)
        {
            pHeader->nPacketTotalSize = 0;
            BeginSendEx(pHeader, 0);
            return 0;
        }

        /// <summary>
        /// Replies with the media protocol, media port and time zone settings. _tzset and
        /// ClearCachedData are both called first, so a system time zone change made while the
        /// process runs is seen by both the C runtime values and TimeZoneInfo.
        /// </summary>
        unsafe protected int Req_MediaInfoXML(cmd_header_tag* pHeader)
        {
            Module1._tzset();
            TimeZoneInfo.ClearCachedData();
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            DateTime now = DateTime.Now;
            bool isDaylightSavingTime = localZone.IsDaylightSavingTime(now);

            XMLHelper xmlhelper = new XMLHelper("MEDIA_INFO");
            xmlhelper.SetAttribute("protocol", (int)StrgClientMan.GetInstance().nProtocolType);
            xmlhelper.SetAttribute("port", StrgClientMan.GetInstance().nMediaPort);
            // Reads the C runtime time zone value through Module1, after the _tzset call above has
            // refreshed it.
            int* timezone = Module1.__timezone();
            xmlhelper.SetAttribute("timezone", *timezone);
            // Daylight is reported as "1" only when both sources agree: .NET says daylight saving
            // is in effect right now, and the C runtime daylight flag is 1. Every other
            // combination reports "0".
            if (isDaylightSavingTime == true && *Module1.__daylight() == 1)
            {
                xmlhelper.SetAttribute("daylight", "1");
            }
            else
            {
                xmlhelper.SetAttribute("daylight", "0");
            }
            BeginSendEx(pHeader, xmlhelper);
            return 0;
        }

        /// <summary>
        /// Binary talk start or stop. Byte 0 selects the action (0 starts talk, any other value
        /// stops it), and bytes 1 to 10 hold the camera OID. Only an object whose exact type is
        /// Camera is accepted, so a subclass of Camera or an unknown OID returns -1 and nothing is
        /// queued.
        /// </summary>
        unsafe protected int Req_MediaTalkControl(cmd_header_tag* pHeader, vnp_media_talk_tag* pReq)
        {
            MediaTalkCtrl data = new MediaTalkCtrl();
            Marshal.Copy((IntPtr)((byte*)pReq + 1), data.m_btOID, 0, 10);

            Unit unit = ObjectCenter.GetInstance().GetObject(data.m_btOID);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                data.m_nUID = unit.m_nUID;
                if (*(byte*)pReq == 0)
                {
                    data.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_START_TALK;
                    // Recording the UID lets OnDisConnected stop this talk if the client drops
                    // without sending a stop.
                    AddTalkUID(unit.m_nUID);
                }
                else
                {
                    data.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_STOP_TALK;
                    DeleteTalkUID(unit.m_nUID);
                }

                RequestObj request = new RequestObj();
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_TALK_CONTROL;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(data);

                // Tells the video child session the new talk state before the request is queued.
                // If there is no such child, or it is not exactly a MediaSession, only the request
                // is sent.
                BaseSession session = StrgClientMan.GetInstance().GetSessionWithParentSessID(m_nSessID, STREAM_TYPE.MEDIA_STREAM_VIDEO);
                if (session != null && session.GetType() == typeof(MediaSession))
                {
                    MediaSession msession = (MediaSession)session;
                    msession.nTalkControl = data.m_nControl;
                }

                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// XML form of the talk control, selected by the uid and cmd attributes. Unlike the binary
        /// handler, it does not look the UID up in ObjectCenter, so the UID is not checked to be a
        /// camera and the OID bytes of the control data are left as MediaTalkCtrl set them.
        /// </summary>
        unsafe protected int Req_MediaTalkControlXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            MediaTalkCtrl data = new MediaTalkCtrl();
            data.m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            int cmd = Convert.ToInt32(XMLHelper.GetAttribute(element, "cmd", "0"));

            // A UID of 0 is rejected with -1 before the talk list or the media session is touched.
            if (data.m_nUID == 0)
            {
                return -1;
            }

            // cmd defaults to "0", so a request without a cmd attribute starts talk.
            if (cmd == 0)
            {
                data.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_START_TALK;
                AddTalkUID(data.m_nUID);
            }
            else
            {
                data.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_STOP_TALK;
                DeleteTalkUID(data.m_nUID);
            }

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_TALK_CONTROL;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(data);

            BaseSession session = StrgClientMan.GetInstance().GetSessionWithParentSessID(m_nSessID, STREAM_TYPE.MEDIA_STREAM_VIDEO);
            if (session != null && session.GetType() == typeof(MediaSession))
            {
                MediaSession msession = (MediaSession)session;
                msession.nTalkControl = data.m_nControl;
            }

            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Binary playback control. Byte 0 is the command, byte 1 a signed speed, bytes 2 to 5 a
        /// time_t start, bytes 6 to 9 a record ID and bytes 18 to 21 the media ID. The media ID
        /// must name an existing media request, otherwise C_MEDIA_NOT_EXIST is returned. That
        /// request's OID must resolve to an object of exact type Camera, otherwise -1 is returned.
        /// </summary>
        unsafe protected int Req_MediaControl(cmd_header_tag* pHeader, vnp_search_control_tag* pReq)
        {
            MediaCtrl ctrl = new MediaCtrl();
            MediaReqData mdata = MediaCenter.GetInstance().GetMediaRequest((uint)*(int*)((byte*)pReq + 18));
            if (mdata == null)
            {
                return (int)LOAD_MODULE_RET.C_MEDIA_NOT_EXIST;
            }

            Unit unit = ObjectCenter.GetInstance().GetObject(mdata.m_aOID);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                Camera camera = (Camera)unit;

                ctrl.m_nUID = camera.m_nUID;
                ctrl.m_nParentUID = camera.m_nParentPID;
                ctrl.m_lstMediaID.Add((uint)*(int*)((byte*)pReq + 18));

                // Commands 1 to 6 set both the control and the speed. Pause forces speed 0, and
                // the two frame-step commands force +1 and -1. Commands 2 to 4 take the speed from
                // the packet.
                switch (*(byte*)pReq)
                {
                    case 1:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_PAUSE;
                        ctrl.m_nSpeed = 0;
                        break;
                    case 2:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FORWARD_PLAY;
                        // The speed byte is read as signed, so a byte 0xFE gives a speed of -2
                        // rather than 254.
                        ctrl.m_nSpeed = *(sbyte*)((byte*)pReq + 1);
                        break;
                    case 3:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FORWARD_SEARCH;
                        ctrl.m_nSpeed = *(sbyte*)((byte*)pReq + 1);
                        break;
                    case 4:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_BACK_SEARCH;
                        ctrl.m_nSpeed = *(sbyte*)((byte*)pReq + 1);
                        break;
                    case 5:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FRAME;
                        ctrl.m_nSpeed = 1;
                        break;
                    case 6:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FRAME;
                        ctrl.m_nSpeed = -1;
                        break;
                    // Any other command leaves the control and speed as MediaCtrl initialized
                    // them, and the request is still sent.
                    default:
                        break;
                }

                // The start position is taken as seconds since the Unix epoch in UTC. For example,
                // 3600 gives 01:00 UTC on the first day of the epoch.
                DateTime time = NVRUtil.ConvertTimeTToDateTime(*(int*)((byte*)pReq + 2), DateTimeKind.Utc);
                ctrl.m_tStart = time;
                ctrl.m_nRecID = (uint)*(int*)((byte*)pReq + 6);

                RequestObj request = new RequestObj();
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_MEDIA_CONTROL;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(ctrl);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// XML form of the playback control. The mid, cmd, speed, time_pos and record_id attributes
        /// default to "0" when absent, so a missing mid looks up media request 0. It follows the
        /// same command-to-control table as the binary handler.
        /// </summary>
        unsafe protected int Req_MediaControlXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            MediaCtrl ctrl = new MediaCtrl();
            int cmd;
            int speed;
            int mid = Convert.ToInt32(XMLHelper.GetAttribute(element, "mid", "0"));
            int startTimePos;
            int recordID;
            cmd = Convert.ToInt32(XMLHelper.GetAttribute(element, "cmd", "0"));
            speed = Convert.ToInt32(XMLHelper.GetAttribute(element, "speed", "0"));
            startTimePos = Convert.ToInt32(XMLHelper.GetAttribute(element, "time_pos", "0"));
            recordID = Convert.ToInt32(XMLHelper.GetAttribute(element, "record_id", "0"));

            MediaReqData mdata = MediaCenter.GetInstance().GetMediaRequest((uint)mid);
            if (mdata == null)
            {
                return (int)LOAD_MODULE_RET.C_MEDIA_NOT_EXIST;
            }

            Unit unit = ObjectCenter.GetInstance().GetObject(mdata.m_aOID);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                Camera camera = (Camera)unit;

                ctrl.m_nUID = camera.m_nUID;
                ctrl.m_nParentUID = camera.m_nParentPID;
                // track_id defaults to -1 when the attribute is absent. The binary handler never
                // sets a track ID.
                ctrl.m_nTrackID = Convert.ToInt32(XMLHelper.GetAttribute(element, "track_id", "-1"));
                ctrl.m_lstMediaID.Add((uint)mid);

                switch (cmd)
                {
                    case 1:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_PAUSE;
                        ctrl.m_nSpeed = 0;
                        break;
                    case 2:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FORWARD_PLAY;
                        ctrl.m_nSpeed = speed;
                        break;
                    case 3:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FORWARD_SEARCH;
                        ctrl.m_nSpeed = speed;
                        break;
                    case 4:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_BACK_SEARCH;
                        ctrl.m_nSpeed = speed;
                        break;
                    case 5:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FRAME;
                        ctrl.m_nSpeed = 1;
                        break;
                    case 6:
                        ctrl.m_nControl = MEDIA_CONTROL.C_MEDIA_CONTROL_FRAME;
                        ctrl.m_nSpeed = -1;
                        break;
                    default:
                        break;
                }

                DateTime time = NVRUtil.ConvertTimeTToDateTime(startTimePos, DateTimeKind.Utc);
                ctrl.m_tStart = time;
                ctrl.m_nRecID = (uint)recordID;

                RequestObj request = new RequestObj();
                request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_MEDIA_CONTROL;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(ctrl);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// Builds an overlap-track search over a time range. The XML is parsed inline exactly as
        /// GetElement would, and start and end are Unix seconds in UTC that default to 0. No check
        /// that start comes before end is made here.
        /// </summary>
        unsafe protected int Req_OverlapTrackSearchXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = null;
            xmlHelper = new XMLHelper(packet.Buffer, HEADER_SIZE);
            if (xmlHelper != null)
                element = xmlHelper.GetRootElement();
            int startTime = Convert.ToInt32(XMLHelper.GetAttribute(element, "start", "0"));
            int endTime = Convert.ToInt32(XMLHelper.GetAttribute(element, "end", "0"));

            OverlapTrack data = new OverlapTrack();
            DateTime time = NVRUtil.ConvertTimeTToDateTime(startTime, DateTimeKind.Utc);
            data.m_tStart = time;
            time = NVRUtil.ConvertTimeTToDateTime(endTime, DateTimeKind.Utc);
            data.m_tEnd = time;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_OVERLAPTRACK_SEARCH;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(data);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Binary record request. Bytes 0 to 9 hold the camera OID, bytes 10 to 13 the record type
        /// flags, and byte 14 the manual start flag. Only an object of exact type Camera is
        /// accepted; otherwise -1 is returned.
        /// </summary>
        unsafe protected int Req_Record(cmd_header_tag* pHeader, vnp_record_tag* pReq)
        {
            byte[] OID = new byte[10];
            Marshal.Copy((IntPtr)pReq, OID, 0, 10);

            Unit unit = ObjectCenter.GetInstance().GetObject(OID);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                Camera camera = (Camera)unit;

                Record rec = new Record();
                rec.m_nParentUID = camera.m_nParentPID;
                rec.m_nUID = camera.m_nUID;
                rec.m_nRecType = (RECORD_TYPE)(*(int*)((byte*)pReq + 10));
                // The manual start flag is read only when the C_RECORD_REMOTE bit is set in the
                // type flags. For any other type, m_isStartManual keeps the Record default.
                if ((*(int*)((byte*)pReq + 10) & (int)RECORD_TYPE.C_RECORD_REMOTE) != 0)
                {
                    bool ret = *((byte*)pReq + 14) != 0 ? true : false;
                    rec.m_isStartManual = ret;
                }

                RequestObj request = new RequestObj();
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_RECORD;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(rec);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// XML form of the record request, keyed by uid. The record_type flags follow the same rule
        /// as the binary form: mode is always parsed but is applied only when the C_RECORD_REMOTE
        /// bit is set.
        /// </summary>
        unsafe protected int Req_RecordXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            int recType = Convert.ToInt32(XMLHelper.GetAttribute(element, "record_type"));
            int mode = Convert.ToInt32(XMLHelper.GetAttribute(element, "mode"));

            Unit unit = ObjectCenter.GetInstance().GetObject(uid);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                Camera camera = (Camera)unit;

                Record rec = new Record();
                rec.m_nParentUID = camera.m_nParentPID;
                rec.m_nUID = camera.m_nUID;
                rec.m_nRecType = (RECORD_TYPE)recType;
                if ((recType & (int)RECORD_TYPE.C_RECORD_REMOTE) != 0)
                {
                    bool ret = mode != 0 ? true : false;
                    rec.m_isStartManual = ret;
                }

                RequestObj request = new RequestObj();
                request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_RECORD;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(rec);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// Binary alarm-output request. The OID sits at byte offset 139 and the event status int at
        /// offset 153. The status is written onto the object ObjectCenter returned, and that same
        /// object is then added to the request.
        /// </summary>
        unsafe protected int Req_AlarmOut(cmd_header_tag* pHeader, vnp_alarm_out_tag* pReq)
        {
            byte[] OID = new byte[10];
            Marshal.Copy((IntPtr)((byte*)pReq + 139), OID, 0, 10);

            Unit unit = ObjectCenter.GetInstance().GetObject(OID);
            if (unit != null && unit.GetType() == typeof(AlarmOut))
            {
                AlarmOut alarmOut = (AlarmOut)unit;
                // The status is set before Request is called, so the object holds the new status
                // even if the request fails.
                alarmOut.m_nEventStatus = *(int*)((byte*)pReq + 153);

                RequestObj request = new RequestObj();
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_ALARM_OUT;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(alarmOut);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// XML form of the alarm-output request, keyed by uid. The event_status attribute is
        /// applied to the AlarmOut returned by ObjectCenter, and that object is queued the same way
        /// as in the binary form.
        /// </summary>
        unsafe protected int Req_AlarmOutXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            Unit unit = ObjectCenter.GetInstance().GetObject(uid);
            if (unit != null && unit.GetType() == typeof(AlarmOut))
            {
                AlarmOut alarmOut = (AlarmOut)unit;
                alarmOut.m_nEventStatus = Convert.ToInt32(XMLHelper.GetAttribute(element, "event_status"));

                RequestObj request = new RequestObj();
                request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.C_REQ_TYPE_ALARM_OUT;
                request.m_nSeqID = pHeader->snSeq;
                request.m_lstData.Add(alarmOut);
                return StrgClientMan.GetInstance().Request(request);
            }
            return -1;
        }

        /// <summary>
        /// Refreshes the heartbeat time before forwarding, so IsExpiredHeartBeat sees the client as
        /// alive even if Request fails. The forwarded heartbeat request carries no data items.
        /// </summary>
        unsafe protected int Req_HeartBeatXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            m_tHeartbeat = BaseSession.GetTickCount();

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_HEART_BEAT;
            request.m_nSeqID = pHeader->snSeq;
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Binary IV rule query. Bytes 0 to 9 hold the camera OID and bytes 10 to 13 an unsigned IV
        /// command, which is passed on without change. Only an object of exact type Camera is
        /// accepted.
        /// </summary>
        unsafe protected int Req_IVRuleInfo(cmd_header_tag* pHeader, vnp_iv_rule_info_tag* pReq)
        {
            byte[] OID = new byte[10];
            Marshal.Copy((IntPtr)pReq, OID, 0, 10);

            Unit unit = ObjectCenter.GetInstance().GetObject(OID);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                IVRuleInfo se = new IVRuleInfo();
                se.m_nUID = unit.m_nUID;
                se.m_nParentUID = unit.m_nParentPID;
                se.m_nCommand = *(uint*)((byte*)pReq + 10);

                RequestObj req = new RequestObj();
                req.m_lSessionID = (ushort)m_nSessID;
                req.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_IV_RULE;
                req.m_nSeqID = pHeader->snSeq;
                req.m_lstData.Add(se);
                return StrgClientMan.GetInstance().Request(req);
            }
            return -1;
        }

        /// <summary>
        /// XML form of the IV rule query. The camera is looked up by the uid attribute, and
        /// iv_command is passed through unchanged.
        /// </summary>
        unsafe protected int Req_IVRuleInfoXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            Unit unit = ObjectCenter.GetInstance().GetObject(uid);
            if (unit != null && unit.GetType() == typeof(Camera))
            {
                IVRuleInfo se = new IVRuleInfo();
                se.m_nUID = unit.m_nUID;
                se.m_nParentUID = unit.m_nParentPID;
                se.m_nCommand = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "iv_command"));

                RequestObj req = new RequestObj();
                req.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
                req.m_lSessionID = (ushort)m_nSessID;
                req.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_IV_RULE;
                req.m_nSeqID = pHeader->snSeq;
                req.m_lstData.Add(se);
                return StrgClientMan.GetInstance().Request(req);
            }
            return -1;
        }

        /// <summary>
        /// The first int of the struct is the camera UID. The "as Camera" cast makes both an
        /// unknown UID and a non-camera object return -1. The camera's OID and parent PID are
        /// copied into the capability query.
        /// </summary>
        unsafe protected int Req_GetExternalControlInfo(cmd_header_tag* pHeader, vnp_target_object* pReq)
        {
            ExternalControlList req = new ExternalControlList();

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nParentPID = camera.m_nParentPID;
            req.m_nUID = (uint)*(int*)pReq;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_EXTERNAL_CAPABILITY;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Struct layout: UID int at byte 0, control type ushort at 4, aux status ushort at 6,
        /// index ushort at 8, and a C-string name from byte 10. Type and status are cast to their
        /// enums without a range check.
        /// </summary>
        unsafe protected int Req_ExternalControl(cmd_header_tag* pHeader, VNP_EXTERNAL_CONTROL_UNIT* pReq)
        {
            ExternalControlUnit req = new ExternalControlUnit();

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (uint)*(int*)pReq;
            req.m_nType = (EXTERNAL_CONTROL_TYPE)(*(ushort*)((byte*)pReq + 4));
            req.m_nStatus = (EXTERNAL_AUX_STATUS)(*(ushort*)((byte*)pReq + 6));
            req.m_nIndex = *(ushort*)((byte*)pReq + 8);
            NVRUtil.ConvertCharToString((sbyte*)pReq + 10, ref req.m_strName);
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_EXTERNAL_CONTROL;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// XML form of the external control. All attributes are parsed before the camera lookup, so
        /// a non-numeric uid, type, status or index throws before -1 could be returned. The index
        /// is narrowed to ushort, so 65537 becomes 1.
        /// </summary>
        unsafe protected int Req_ExternalControlXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            ExternalControlUnit req = new ExternalControlUnit();
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            int uid = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));
            int type = Convert.ToInt32(XMLHelper.GetAttribute(element, "type"));
            int status = Convert.ToInt32(XMLHelper.GetAttribute(element, "status"));
            int index = Convert.ToInt32(XMLHelper.GetAttribute(element, "index"));
            string name = XMLHelper.GetAttribute(element, "name");

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)uid) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (uint)uid;
            req.m_nType = (EXTERNAL_CONTROL_TYPE)type;
            req.m_nStatus = (EXTERNAL_AUX_STATUS)status;
            req.m_nIndex = (ushort)index;
            req.m_strName = name;
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_EXTERNAL_CONTROL;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// PTZ position query keyed by the UID in the first int of the struct. Only the identity
        /// fields are filled in; pan, tilt and zoom are left for the reply.
        /// </summary>
        unsafe protected int Req_PtzGetPos(cmd_header_tag* pHeader, VNP_PTZ_POS* pReq)
        {
            PtzPos req = new PtzPos();

            Camera camera = (Camera)ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq);
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)camera.m_nUID;
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// XML form of the position query. A uid that does not resolve to a Camera returns -1.
        /// </summary>
        unsafe protected int Req_PtzGetPosXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            PtzPos req = new PtzPos();
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            int uid = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)uid) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)camera.m_nUID;
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Struct layout read here: UID at byte 0, then pan at 8, tilt at 12 and zoom at 16, each a
        /// 4-byte int. Bytes 4 to 7 are not read.
        /// </summary>
        unsafe protected int Req_PtzSetPos(cmd_header_tag* pHeader, VNP_PTZ_POS* pReq)
        {
            PtzPos req = new PtzPos();

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)*(int*)pReq;
            req.m_nPan = *(int*)((byte*)pReq + 8);
            req.m_nTilt = *(int*)((byte*)pReq + 12);
            req.m_nZoom = *(int*)((byte*)pReq + 16);
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// The PtzPos is filled from the XML before the camera is checked. If the UID is not a
        /// camera, the half-built object is dropped and -1 is returned.
        /// </summary>
        unsafe protected int Req_PtzSetPosXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            PtzPos req = new PtzPos();
            req.m_nUID = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));
            req.m_nPan = Convert.ToInt32(XMLHelper.GetAttribute(element, "pan"));
            req.m_nTilt = Convert.ToInt32(XMLHelper.GetAttribute(element, "tilt"));
            req.m_nZoom = Convert.ToInt32(XMLHelper.GetAttribute(element, "zoom"));

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)req.m_nUID) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Same lookup as Req_PtzGetPos, but queued as the position-with-speed query.
        /// </summary>
        unsafe protected int Req_PtzGetPosSpeed(cmd_header_tag* pHeader, VNP_PTZ_POS* pReq)
        {
            PtzPos req = new PtzPos();

            Camera camera = (Camera)ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq);
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)camera.m_nUID;
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS_SPEED;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        unsafe protected int Req_PtzGetPosSpeedXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            PtzPos req = new PtzPos();
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            int uid = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)uid) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)camera.m_nUID;
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS_SPEED;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Same layout as Req_PtzSetPos plus a speed int at byte 28. Bytes 20 to 27 are not read.
        /// </summary>
        unsafe protected int Req_PtzSetPosSpeed(cmd_header_tag* pHeader, VNP_PTZ_POS* pReq)
        {
            PtzPos req = new PtzPos();

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)*(int*)pReq) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nUID = (int)*(int*)pReq;
            req.m_nPan = *(int*)((byte*)pReq + 8);
            req.m_nTilt = *(int*)((byte*)pReq + 12);
            req.m_nZoom = *(int*)((byte*)pReq + 16);
            req.m_nSpeed = *(int*)((byte*)pReq + 28);
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS_SPEED;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// XML form of the position-with-speed set, adding a speed attribute to the pan, tilt and
        /// zoom that Req_PtzSetPosXML reads.
        /// </summary>
        unsafe protected int Req_PtzSetPosSpeedXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            PtzPos req = new PtzPos();
            req.m_nUID = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));
            req.m_nPan = Convert.ToInt32(XMLHelper.GetAttribute(element, "pan"));
            req.m_nTilt = Convert.ToInt32(XMLHelper.GetAttribute(element, "tilt"));
            req.m_nZoom = Convert.ToInt32(XMLHelper.GetAttribute(element, "zoom"));
            req.m_nSpeed = Convert.ToInt32(XMLHelper.GetAttribute(element, "speed"));

            Camera camera = ObjectCenter.GetInstance().GetObject((uint)req.m_nUID) as Camera;
            if (camera == null)
                return -1;
            byte[] OID = req.m_aOID;
            Buffer.BlockCopy(camera.m_byteOID, 0, OID, 0, OID.Length);
            req.m_nParentPID = camera.m_nParentPID;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_SET_PTZ_POS_SPEED;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// Forwards the uid and mode from the XML as given. No ObjectCenter lookup is made, so the
        /// UID is not checked here.
        /// </summary>
        unsafe protected int Req_DayNightGetXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            DayNight req = new DayNight();
            int uid = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));
            int mode = Convert.ToInt32(XMLHelper.GetAttribute(element, "mode"));
            req.m_nUID = (uint)uid;
            req.m_nMode = (DAY_NIGHT_MODE)mode;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_GET_DAY_NIGHT_INFO;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// The uid and mode are forwarded exactly as parsed, and mode is cast to DAY_NIGHT_MODE
        /// without a range check.
        /// </summary>
        unsafe protected int Req_DayNightSetXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            DayNight req = new DayNight();
            int uid = Convert.ToInt32(XMLHelper.GetAttribute(element, "uid"));
            int mode = Convert.ToInt32(XMLHelper.GetAttribute(element, "mode"));

            Camera camera = (Camera)ObjectCenter.GetInstance().GetObject((uint)uid);
            req.m_nUID = (uint)uid;
            req.m_nMode = (DAY_NIGHT_MODE)mode;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.C_REQ_TYPE_SET_DAY_NIGHT_INFO;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(req);
            return StrgClientMan.GetInstance().Request(request);
        }

        /// <summary>
        /// The ref value is set to an empty string first, so on failure the caller gets an empty
        /// string together with false.
        /// </summary>
        protected bool GetPanoramaPath(ref string strValue)
        {
            strValue = "";
            try
            {
                // Setting [IV] PanoramaPath of NiwInfo.ini (the registry value of the Windows install).
                strValue = NiwInfoManager.IniReadValue("IV", "PanoramaPath");
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "GetPanoramaPath Fail!" + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same contract as GetPanoramaPath, but reads the PTZ image folder.
        /// </summary>
        protected bool GetPtzImagePath(ref string strValue)
        {
            strValue = "";
            try
            {
                // Setting [IV] PTZPath of NiwInfo.ini (the registry value of the Windows install).
                strValue = NiwInfoManager.IniReadValue("IV", "PTZPath");
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "GetPtzImagePath Fail!" + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Picks the newest panorama bitmap in strPath and prunes old ones. Names are matched by
        /// the regex, and their first 14 characters are parsed as a number, where a higher number
        /// counts as newer. The newest name is returned through strImage and its size as the
        /// result. It returns 0 when the folder is missing or nothing matches, and strImage is then
        /// left unchanged.
        /// </summary>
        protected Int64 GetPanoramaImageName(ref string strPath, ref string strImage)
        {
            int nCount = 0;
            int i;
            long number;
            System.IO.FileInfo[] fileInfo;
            System.IO.FileInfo[] tempFileInfo;
            long[] ArrayNumber;
            long RecentNumber = 0;
            long ImageSize = 0;
            string[] strList;

            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(strPath);
            try
            {
                if (dirInfo.Exists == false)
                {
                    NVRUtil.OutputDebugString(1, this, "Directory is not Exist!");
                    return 0;
                }

                fileInfo = new System.IO.FileInfo[100];
                fileInfo = dirInfo.GetFiles("*.bmp");
                // The arrays are one longer than the file count, so slot 0 exists even when no
                // files match. With no match, recentIndex stays 0 and strList[0] is null, so no
                // image is chosen.
                tempFileInfo = new System.IO.FileInfo[fileInfo.Length + 1];
                strList = new string[fileInfo.Length + 1];
                ArrayNumber = new long[fileInfo.Length + 1];
                nCount = 0;

                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[1-9][0-9]{13}_[0-9].bmp");
                foreach (System.IO.FileInfo fi in fileInfo)
                {
                    if (regex.IsMatch(fi.Name))
                    {
                        strList[nCount] = fi.Name;
                        tempFileInfo[nCount] = fi;
                        ArrayNumber[nCount] = Convert.ToInt64(fi.Name.Substring(0, 14));
                        nCount++;
                    }
                }

                //리스트에서 가장 최근 파일을 찾는다.
                RecentNumber = 0;
                int recentIndex = 0;
                for (i = 0; i < nCount; i++)
                {
                    number = ArrayNumber[i];
                    // Only a strictly greater number replaces the current pick, so among equal
                    // numbers the first one listed wins.
                    if (number != 0 && number > RecentNumber)
                    {
                        RecentNumber = number;
                        recentIndex = i;
                    }
                }

                if (strList[recentIndex] != null)
                {
                    strImage = strList[recentIndex];
                    ImageSize = tempFileInfo[recentIndex].Length;
                    NVRUtil.OutputDebugString("GetPanoramaImage Name " + strList[recentIndex]);
                }

                //파일 정리
                int nRemainCount = 30;
                int j;
                int maxIndex;
                long tempNumber;
                System.IO.FileInfo file;
                // The newest image has already been chosen at this point, and the newest files
                // sort first, so pruning never deletes the returned file.
                if (nCount > nRemainCount)
                {
                    //Sorting
                    for (i = 0; i < nCount; i++)
                    {
                        // Selection sort in descending order, moving the FileInfo entries along
                        // with their numbers so the two arrays stay paired. strList is not
                        // reordered, but it is not read after this point.
                        maxIndex = i;
                        for (j = i + 1; j < nCount; j++)
                        {
                            if (ArrayNumber[j] > ArrayNumber[maxIndex])
                            {
                                maxIndex = j;
                            }
                        }

                        tempNumber = ArrayNumber[i];
                        ArrayNumber[i] = ArrayNumber[maxIndex];
                        ArrayNumber[maxIndex] = tempNumber;

                        file = tempFileInfo[i];
                        tempFileInfo[i] = tempFileInfo[maxIndex];
                        tempFileInfo[maxIndex] = file;
                    }

                    // Deletes everything past the first 30 sorted entries, which are the lowest
                    // numbers. For example, 35 matching files leave 30 and delete 5. If a Delete
                    // throws, the remaining deletions stop, but ImageSize has already been set and
                    // is still returned.
                    for (i = nRemainCount; i < nCount; i++)
                    {
                        tempFileInfo[i].Delete();
                    }
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "GetPanoramaImageName() Fail!" + e.Message);
            }

            return ImageSize;
        }

        /// <summary>
        /// Looks in a subfolder of strPath named after the int at byte 11 of the request, in
        /// decimal, so 1234 gives "&lt;strPath&gt;\1234". It returns the first .jpg whose name from
        /// character 12 on matches the regex and whose characters 13 and 14 equal the byte at
        /// offset 10 written with two digits. The result is 0 and strImage is unchanged when
        /// nothing matches.
        /// </summary>
        unsafe protected Int64 GetPtzImageName(ref string strPath, ref string strImage, vnp_ptz_image_req_tag* pReq)
        {
            long ImageSize = 0;
            string startsWith = Utility.NiwFormat("{0}", *(int*)((byte*)pReq + 11));
            System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(strPath + "\\" + startsWith);

            try
            {
                if (dirInfo.Exists == false)
                {
                    NVRUtil.OutputDebugString(1, this, "Directory is not Exist!");
                    return 0;
                }

                System.IO.FileInfo[] fileInfo = new System.IO.FileInfo[100];
                fileInfo = dirInfo.GetFiles("*.jpg");

                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"_[0-9][0-9]_[0-9]{6}.jpg");
                foreach (System.IO.FileInfo fileInfoTemp in fileInfo)
                {
                    // A file name shorter than 12 characters makes Substring throw, which ends the
                    // whole search through the catch below, with a result of 0.
                    if (regex.IsMatch(fileInfoTemp.Name.Substring(12)))
                    {
                        // With d2 formatting, a byte value of 7 becomes "07". The comparison is an
                        // exact string match on those two characters.
                        if (fileInfoTemp.Name.Substring(13, 2) == Utility.NiwFormat("{0:d2}", *((byte*)pReq + 10)))
                        {
                            strImage = fileInfoTemp.Name;
                            ImageSize = fileInfoTemp.Length;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, "GetPtzImageName() Fail!" + e.Message);
            }

            return ImageSize;
        }

        /// <summary>
        /// Always enqueues first. WaitOne(0) then tries the gate without blocking: the thread that
        /// gets it forwards every queued request in FIFO order and opens the gate again. A thread
        /// that finds the gate closed returns at once and leaves its request for the thread that is
        /// draining. The result of each Request is ignored, and 0 is always returned.
        /// </summary>
        public int RequestEx(RequestObj ReqObj)
        {
            PushReqQueue(ReqObj);
            if (m_ReqEvent.WaitOne(0, false) == true)
            {
                RequestObj reqObj = PopReqQueue();
                while (reqObj != null)
                {
                    StrgClientMan.GetInstance().Request(reqObj);
                    reqObj = PopReqQueue();
                };
                m_ReqEvent.Set();
            }
            return 0;
        }

        public void PushReqQueue(RequestObj ReqObj)
        {
            Monitor.Enter(m_ReqQueue);
            m_ReqQueue.Enqueue(ReqObj);
            Monitor.Exit(m_ReqQueue);
        }

        /// <summary>
        /// Returns null when the queue is empty, which is what ends the drain loop in RequestEx.
        /// </summary>
        public RequestObj PopReqQueue()
        {
            RequestObj ReqObj = null;
            Monitor.Enter(m_ReqQueue);
            if (m_ReqQueue.Count > 0)
            {
                ReqObj = m_ReqQueue.Dequeue();
            }
            Monitor.Exit(m_ReqQueue);
            return ReqObj;
        }

        /// <summary>
        /// Reports expiry only for a connected session whose last heartbeat is more than 60000 ms
        /// old. For example, a heartbeat at tick 1000 checked at tick 62000 gives 61000, which
        /// counts as expired; a closed session never does.
        /// </summary>
        public bool IsExpiredHeartBeat()
        {
            uint tick = BaseSession.GetTickCount();
            if (this.IsConnected == true && Win32API.GetTickDiff(m_tHeartbeat, tick) > 60000)
                return true;
            return false;
        }

        /// <summary>
        /// Counts the sessions of exact type ControlSession in the manager, including this one,
        /// whose user has the DATA_SEARCH permission bit and whose search count is above zero. A
        /// subclass instance is skipped even when the manager lists it.
        /// </summary>
        public int GetDataSearchTokenCount()
        {
            List<BaseSession> list = StrgClientMan.GetInstance().GetSessionListWithType(typeof(ControlSession));
            int count = 0;
            foreach (BaseSession session in list)
            {
                if (session.GetType() != typeof(ControlSession))
                    continue;
                ControlSession cSession = (ControlSession)session;
                if (((uint)cSession.m_User.m_nFuncPermission & (uint)USER_FUNC_PERMISSION.DATA_SEARCH) != 0 && cSession.m_nSearchCount > 0)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Appends even when the UID is already listed; DeleteTalkUID removes one occurrence per
        /// call.
        /// </summary>
        public void AddTalkUID(uint nUID)
        {
            Monitor.Enter(m_lstTalkUID);
            m_lstTalkUID.Add(nUID);
            Monitor.Exit(m_lstTalkUID);
        }

        /// <summary>
        /// Removes the first matching UID and returns true at once, so the enumeration never goes
        /// on over the changed list. The lock is released on both the found and the not-found path.
        /// </summary>
        public bool DeleteTalkUID(uint nUID)
        {
            Monitor.Enter(m_lstTalkUID);
            foreach (uint uid in m_lstTalkUID)
            {
                if (uid == nUID)
                {
                    m_lstTalkUID.Remove(nUID);
                    Monitor.Exit(m_lstTalkUID);
                    return true;
                }
            }
            Monitor.Exit(m_lstTalkUID);
            return false;
        }

        /// <summary>
        /// Returns the value last given to SetProtocolType, which nothing in this class sets.
        /// </summary>
        public NIW_PROTOCOL_TYPE GetProtocolType()
        {
            return m_protocolType;
        }

        public void SetProtocolType(NIW_PROTOCOL_TYPE type)
        {
            m_protocolType = type;
        }

        /// <summary>
        /// Sealed, so subclasses change disposal only through Dispose(bool). Finalization is
        /// suppressed after the managed cleanup has run.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path does any work: with bDisposing false nothing happens. An override
        /// that does not call this base method skips DeleteAllMediaRequest.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing == true)
            {
                //Managed Code Dispose
                DeleteAllMediaRequest();
            }
        }
    }
}
