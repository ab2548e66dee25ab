using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;

using CommonLib;
using CommonLib.Control;
using CommonLib.Network;
using CommonLib.Units;
using DataMan.Utility;
using NetServerLib;

namespace DllStrgClientMan
{
    /// <summary>
    /// The packet side of the control session: a client request is a 38-byte cmd_header_tag and
    /// an XML body; each goes to its Req_* handler, and the answer of the system manager comes
    /// back through OnResponse with the command and sequence of the request.
    /// </summary>
    public partial class ControlSession
    {
        // Command ids the client sends that CommonLib.Network.VNPE_COMMAND_ID does not list (the
        // client's numbering, after CMD_AREA_ZOOM_HISTORY).
        protected const byte CMD_PANORAMA_GET = 0x3F;
        protected const byte CMD_PTZ_IMAGE_GET = 0x42;
        protected const byte CMD_GET_EXTERNAL_CONTROL_INFO = 0x47;
        protected const byte CMD_EXTERNAL_CONTROL = 0x48;
        protected const byte CMD_PTZ_GET_POS = 0x4A;
        protected const byte CMD_PTZ_SET_POS = 0x4B;
        protected const byte CMD_PTZ_GET_POS_SPEED = 0x4C;
        protected const byte CMD_PTZ_SET_POS_SPEED = 0x4D;
        protected const byte CMD_OVERLAP_TRACK_NUM = 0x4E;

        // Answer codes of the header (rescode) the client tells apart.
        protected const uint RES_SUCCESS = 0x0000;
        protected const uint RES_USERNOFOUND = 0x1101;
        protected const uint RES_PASSWDINVALID = 0x1102;
        protected const uint RES_DO_NOT_HAVE_AUTHORITY = 0x1300;

        // Search sub-commands of CMD_DATA_SEARCH / CMD_DATA_SEARCH_TOKEN.
        protected const byte SEARCH_CALENDAR = 1;
        protected const byte SEARCH_DAYTIME = 2;
        protected const byte SEARCH_EVENT = 3;
        protected const byte SEARCH_AUTHORITY_OPEN = 16;

        /// <summary>Command and sub-command of each request waiting for its answer, by sequence.</summary>
        protected Dictionary<ushort, ushort> m_dicWaitCmd = new Dictionary<ushort, ushort>();

        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.PacketLength == 0)
            {
                if (packet.RecvLength < HEADER_SIZE)
                    return false;
                packet.PacketLength = HEADER_SIZE + (int)BitConverter.ToUInt32(packet.Buffer, 22);
            }
            return packet.RecvLength >= packet.PacketLength;
        }

        public override unsafe void OnReceived(RecvPacket packet)
        {
            int nRet = 0;
            try
            {
                fixed (byte* pBuf = packet.Buffer)
                {
                    cmd_header_tag* pHeader = (cmd_header_tag*)pBuf;
                    ushort nSeq = pHeader->snSeq;
                    byte nCmd = pHeader->command;

                    Monitor.Enter(m_dicWaitCmd);
                    m_dicWaitCmd[nSeq] = (ushort)(nCmd | (pHeader->command_sub << 8));
                    Monitor.Exit(m_dicWaitCmd);

                    switch (nCmd)
                    {
                        case (byte)VNPE_COMMAND_ID.CMD_LOGIN:
                            nRet = Req_LogInXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_LOGOUT:
                            TakeWaitCmd(nSeq);
                            nRet = Req_LogOut(pHeader);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_MEDIA_INFO:
                            TakeWaitCmd(nSeq);
                            nRet = Req_MediaInfoXML(pHeader);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_MEDIA_REQUEST:
                            nRet = Req_MediaRequestXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_MEDIA_TALK_CONTROL:
                            nRet = Req_MediaTalkControlXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_MEDIA_CONTROL:
                            nRet = Req_MediaControlXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_DATA_SEARCH_TOKEN:
                            nRet = Req_DataSearchToken(pHeader);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_DATA_SEARCH:
                            nRet = Req_DataSearchXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_RECORD:
                            nRet = Req_RecordXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_ALARM_OUT_CONTROL:
                            nRet = Req_AlarmOutXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_HEARTBEAT:
                            nRet = Req_HeartBeatXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_GET_IV_RULE:
                            nRet = Req_IVRuleInfoXML(pHeader, packet);
                            break;
                        case (byte)VNPE_COMMAND_ID.CMD_PTZ:
                            nRet = Req_PtzControlXML(pHeader, packet);
                            break;
                        case CMD_EXTERNAL_CONTROL:
                            nRet = Req_ExternalControlXML(pHeader, packet);
                            break;
                        case CMD_PTZ_GET_POS:
                            nRet = Req_PtzGetPosXML(pHeader, packet);
                            break;
                        case CMD_PTZ_SET_POS:
                            nRet = Req_PtzSetPosXML(pHeader, packet);
                            break;
                        case CMD_PTZ_GET_POS_SPEED:
                            nRet = Req_PtzGetPosSpeedXML(pHeader, packet);
                            break;
                        case CMD_PTZ_SET_POS_SPEED:
                            nRet = Req_PtzSetPosSpeedXML(pHeader, packet);
                            break;
                        case CMD_OVERLAP_TRACK_NUM:
                            nRet = Req_OverlapTrackSearchXML(pHeader, packet);
                            break;
                        default:
                            nRet = -1;
                            break;
                    }

                    // A request the handlers could not pass on (unknown unit or media, no such
                    // command) is answered at once as refused.
                    if (nRet < 0 && TakeWaitCmd(nSeq) != 0)
                        SendResponse(nCmd, pHeader->command_sub, nSeq, RES_DO_NOT_HAVE_AUTHORITY, null);
                }
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(1, this, "[EXCEPTION] ControlSession::OnReceived " + ex);
            }
        }

        public override void OnSent(SendPacket packet)
        {
        }

        /// <summary>
        /// Closes every stream this session opened: the system manager is asked to close each and
        /// the request is dropped from the media center with its queued frames.
        /// </summary>
        public void DeleteAllMediaRequest()
        {
            foreach (MediaReqData ReqData in MediaCenter.GetInstance().GetMediaRequestListWithSessID(m_nSessID))
            {
                RequestObj request = new RequestObj();
                request.m_lSessionID = (ushort)m_nSessID;
                request.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                request.m_nSeqID = StrgClientMan.GetInstance().GetNextSeqID();
                request.m_lstData.Add(MakeMediaReq(ReqData));
                MediaCenter.GetInstance().DeleteMediaRequest(ReqData.m_nMediaID, true);
                StrgClientMan.GetInstance().Request(request);
            }
        }

        protected MediaReq MakeMediaReq(MediaReqData ReqData)
        {
            MediaReq req = new MediaReq();
            req.m_nUID = ReqData.m_nUID;
            req.m_nMediaID = ReqData.m_nMediaID;
            req.m_aOID = ReqData.m_aOID;
            req.m_nStreamType = ReqData.m_nStreamType;
            req.m_nPtclType = StrgClientMan.GetInstance().nProtocolType;
            Unit unit = ObjectCenter.GetInstance().GetObject(ReqData.m_nUID);
            if (unit != null)
                req.m_nParentUID = unit.m_nParentPID;
            return req;
        }

        #region Sending

        unsafe protected void BeginSendEx(cmd_header_tag* pHeader, byte[] aBody)
        {
            int nBody = (aBody == null) ? 0 : aBody.Length;
            MediaSession.MakeVnpHeader((vnp_header_tag*)pHeader, (ushort)DATA_TYPE.VNP_PTR);
            pHeader->nPacketTotalSize = (uint)nBody;

            byte[] aBuff = new byte[HEADER_SIZE + nBody];
            Marshal.Copy((IntPtr)pHeader, aBuff, 0, HEADER_SIZE);
            if (nBody > 0)
                Buffer.BlockCopy(aBody, 0, aBuff, HEADER_SIZE, nBody);
            BeginSend(new SendPacket(m_Sock, aBuff));
        }

        /// <summary>The header and the nBodyLength bytes that follow it in memory.</summary>
        unsafe protected void BeginSendEx(cmd_header_tag* pHeader, int nBodyLength)
        {
            MediaSession.MakeVnpHeader((vnp_header_tag*)pHeader, (ushort)DATA_TYPE.VNP_PTR);
            pHeader->nPacketTotalSize = (uint)nBodyLength;

            byte[] aBuff = new byte[HEADER_SIZE + nBodyLength];
            Marshal.Copy((IntPtr)pHeader, aBuff, 0, aBuff.Length);
            BeginSend(new SendPacket(m_Sock, aBuff));
        }

        unsafe protected void BeginSendEx(evt_header_tag* pHeader, byte[] aBody)
        {
            int nHeader = sizeof(evt_header_tag);
            int nBody = (aBody == null) ? 0 : aBody.Length;
            MediaSession.MakeVnpHeader((vnp_header_tag*)pHeader, (ushort)DATA_TYPE.VNP_PTE);
            pHeader->length = (uint)nBody;

            byte[] aBuff = new byte[nHeader + nBody];
            Marshal.Copy((IntPtr)pHeader, aBuff, 0, nHeader);
            if (nBody > 0)
                Buffer.BlockCopy(aBody, 0, aBuff, nHeader, nBody);
            BeginSend(new SendPacket(m_Sock, aBuff));
        }

        unsafe protected void SendResponse(byte nCmd, byte nSubCmd, ushort nSeq, uint nResCode, XMLHelper xmlBody)
        {
            cmd_header_tag header = new cmd_header_tag();
            header.command = nCmd;
            header.command_sub = nSubCmd;
            header.snSeq = nSeq;
            header.session = m_nSessID;
            header.rescode = nResCode;
            if (xmlBody != null)
                BeginSendEx(&header, xmlBody);
            else
                BeginSendEx(&header, 0);
        }

        /// <summary>Command and sub-command waiting under this sequence (0 when none), taken off the list.</summary>
        protected ushort TakeWaitCmd(ushort nSeq)
        {
            ushort nCmd = 0;
            Monitor.Enter(m_dicWaitCmd);
            if (m_dicWaitCmd.TryGetValue(nSeq, out nCmd))
                m_dicWaitCmd.Remove(nSeq);
            Monitor.Exit(m_dicWaitCmd);
            return nCmd;
        }

        #endregion

        #region Requests without a handler of their own

        /// <summary>
        /// CMD_MEDIA_REQUEST: opens (cmd 1) or closes (cmd 2) a stream of a camera. A camera outside
        /// the user's camera list is refused.
        /// </summary>
        unsafe protected int Req_MediaRequestXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            uint mid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "media_session_id"));
            int mtype = Convert.ToInt32(XMLHelper.GetAttribute(element, "mtype", "1"));
            int cmd = Convert.ToInt32(XMLHelper.GetAttribute(element, "cmd", "1"));

            Camera camera = ObjectCenter.GetInstance().GetObject(uid) as Camera;
            if (camera == null)
                return -1;

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nSeqID = pHeader->snSeq;

            if (cmd == 2)
            {
                MediaReqData ReqData = MediaCenter.GetInstance().GetMediaRequest(mid);
                if (ReqData == null || ReqData.m_nSessID != m_nSessID)
                    return -1;
                request.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                request.m_lstData.Add(MakeMediaReq(ReqData));
                MediaCenter.GetInstance().DeleteMediaRequest(mid, true);
                return StrgClientMan.GetInstance().Request(request);
            }

            if (CheckMediaAuthority(m_User, uid) == false)
            {
                TakeWaitCmd(pHeader->snSeq);
                SendResponse(pHeader->command, pHeader->command_sub, pHeader->snSeq, RES_DO_NOT_HAVE_AUTHORITY, null);
                return 0;
            }

            MediaReq req = new MediaReq();
            req.m_nUID = uid;
            req.m_nParentUID = camera.m_nParentPID;
            req.m_nMediaID = mid;
            req.m_aOID = (byte[])camera.m_byteOID.Clone();
            int profile = Convert.ToInt32(XMLHelper.GetAttribute(element, "profile_id", "0"));
            req.m_nVideoUID = (profile == 1 && camera.m_nLiveVideoSource2UID != 0) ? camera.m_nLiveVideoSource2UID
                            : (camera.m_nLiveVideoSourceUID != 0 ? camera.m_nLiveVideoSourceUID : camera.m_nUID);
            req.m_nProfileID = profile;
            // Live (1, 3) or playback (2, 4) of the client's media types.
            req.m_nStreamType = (mtype == 2 || mtype == 4) ? STREAM_TYPE.STREAM_TYPE_PB : STREAM_TYPE.STREAM_MAIN;
            req.m_nPtclType = (CLIENT_PROTOCOL_TYPE)Convert.ToInt32(XMLHelper.GetAttribute(element, "protocol", "1"));
            req.m_nStartTime = Convert.ToInt32(XMLHelper.GetAttribute(element, "time_start", "0"));
            req.m_nEndTime = Convert.ToInt32(XMLHelper.GetAttribute(element, "time_end", "0"));
            req.m_tStart = NVRUtil.ConvertTimeTToDateTime(req.m_nStartTime, DateTimeKind.Utc);
            req.m_tEnd = NVRUtil.ConvertTimeTToDateTime(req.m_nEndTime, DateTimeKind.Utc);
            req.m_nStartRecID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "record_id", "0"));
            req.m_nTrackID = Convert.ToInt32(XMLHelper.GetAttribute(element, "track_id", "0"));
            req.m_bPause = Convert.ToInt32(XMLHelper.GetAttribute(element, "pause", "0"));

            request.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
            request.m_lstData.Add(req);
            // Registered before the request goes out: a playback sends its first (I) frame before
            // its answer comes back. A refused open drops it again.
            AddMediaRequest(req);
            int nRet = StrgClientMan.GetInstance().Request(request);
            if (nRet < 0)
                MediaCenter.GetInstance().DeleteMediaRequest(mid, true);
            return nRet;
        }

        /// <summary>A camera is in the user's camera list; "admin" skips the list (as the RTSP side does).</summary>
        public static bool CheckMediaAuthority(User user, uint nCameraUID)
        {
            if (user == null)
                return false;
            if (user.m_strName == "admin")
                return true;
            return user.m_lstAuthCameraUID != null && user.m_lstAuthCameraUID.Contains(nCameraUID);
        }

        /// <summary>CMD_DATA_SEARCH_TOKEN: opening (16) or closing (17) the user's search.</summary>
        unsafe protected int Req_DataSearchToken(cmd_header_tag* pHeader)
        {
            if (pHeader->command_sub == SEARCH_AUTHORITY_OPEN)
                m_nSearchCount++;
            else if (m_nSearchCount > 0)
                m_nSearchCount--;

            TakeWaitCmd(pHeader->snSeq);
            SendResponse(pHeader->command, pHeader->command_sub, pHeader->snSeq, RES_SUCCESS, null);
            return 0;
        }

        /// <summary>
        /// CMD_DATA_SEARCH: calendar (day), time and event search over the cameras of the request
        /// that the user may see.
        /// </summary>
        unsafe protected int Req_DataSearchXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            if (element == null)
                return -1;

            SearchTime search = new SearchTime();
            search.m_tStart = NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(XMLHelper.GetAttribute(element, "start", "0")), DateTimeKind.Utc);
            search.m_tEnd = NVRUtil.ConvertTimeTToDateTime(Convert.ToInt32(XMLHelper.GetAttribute(element, "end", "0")), DateTimeKind.Utc);
            search.m_nTrackID = Convert.ToInt32(XMLHelper.GetAttribute(element, "track_id", "0"));
            search.m_nRecType = RECORD_TYPE.ALL;
            foreach (XElement camera in element.Elements("CAMERA"))
            {
                uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(camera, "uid"));
                if (CheckMediaAuthority(m_User, uid))
                    search.m_lstUID.Add(uid);
            }

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nSeqID = pHeader->snSeq;
            switch (pHeader->command_sub)
            {
                case SEARCH_CALENDAR:
                    request.m_nCommand = REQ_TYPE.SEARCH_CALENDAR;
                    break;
                case SEARCH_EVENT:
                    search.m_nRecType = ToRecordType(XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "type", "0")));
                    request.m_nCommand = REQ_TYPE.SEARCH_TIMERECORD;
                    break;
                default:
                    request.m_nCommand = REQ_TYPE.SEARCH_TIMERECORD;
                    break;
            }
            request.m_lstData.Add(search);
            return StrgClientMan.GetInstance().Request(request);
        }

        // The client's record-type bits (XNSE_RTYPE) and RECORD_TYPE.
        static readonly uint[,] s_arRecType = {
            { 0x0002, (uint)RECORD_TYPE.ALARM },        // panic
            { 0x0004, (uint)RECORD_TYPE.MOTION },
            { 0x0008, (uint)RECORD_TYPE.ALARM },
            { 0x0010, (uint)RECORD_TYPE.VIDEOLOSS },
            { 0x0020, (uint)RECORD_TYPE.MANUAL },
            { 0x0040, (uint)RECORD_TYPE.CONTINUOUS },   // schedule
            { 0x0001, (uint)RECORD_TYPE.CONTINUOUS },   // normal
        };

        protected static RECORD_TYPE ToRecordType(uint nClientType)
        {
            uint nType = 0;
            for (int i = 0; i < s_arRecType.GetLength(0); i++)
            {
                if ((nClientType & s_arRecType[i, 0]) != 0)
                    nType |= s_arRecType[i, 1];
            }
            return nType == 0 ? RECORD_TYPE.ALL : (RECORD_TYPE)nType;
        }

        protected static uint ToClientRecordType(RECORD_TYPE nType)
        {
            uint nClientType = 0;
            for (int i = 0; i < s_arRecType.GetLength(0) - 1; i++)
            {
                if (((uint)nType & s_arRecType[i, 1]) != 0 && (nClientType & s_arRecType[i, 1]) == 0)
                    nClientType |= s_arRecType[i, 0];
            }
            return nClientType;
        }

        /// <summary>CMD_PTZ: a move (direction, speed) of a PTZ camera.</summary>
        unsafe protected int Req_PtzControlXML(cmd_header_tag* pHeader, RecvPacket packet)
        {
            XMLHelper xmlHelper = null;
            XElement element = GetElement(packet, ref xmlHelper);
            uint uid = XMLHelper.ToUInt32(XMLHelper.GetAttribute(element, "uid"));
            Camera camera = ObjectCenter.GetInstance().GetObject(uid) as Camera;
            if (camera == null)
                return -1;

            // STOP, UP, DOWN, LEFT, RIGHT, ZOOM IN/OUT, FOCUS NEAR/FAR of the client.
            PTZ_ACTION[] arAction = { PTZ_ACTION.STOP, PTZ_ACTION.UP, PTZ_ACTION.DOWN, PTZ_ACTION.LEFT, PTZ_ACTION.RIGHT,
                                      PTZ_ACTION.ZOOM_IN, PTZ_ACTION.ZOOM_OUT, PTZ_ACTION.FOCUS_NEAR, PTZ_ACTION.FOCUS_FAR };
            int direction = Convert.ToInt32(XMLHelper.GetAttribute(element, "command_sub", "0"));

            PtzCtrl ctrl = new PtzCtrl();
            ctrl.m_nUID = camera.m_nUID;
            ctrl.m_nParentUID = camera.m_nParentPID;
            ctrl.m_nCommand = PTZ_COMMAND.MOVE_PTZ;
            ctrl.m_nAction = (direction >= 0 && direction < arAction.Length) ? arAction[direction] : PTZ_ACTION.STOP;
            ctrl.m_nParam = Convert.ToInt32(XMLHelper.GetAttribute(element, "value", "0"));

            RequestObj request = new RequestObj();
            request.m_ProtocolType = NIW_PROTOCOL_TYPE.PTCL_XML;
            request.m_lSessionID = (ushort)m_nSessID;
            request.m_nCommand = REQ_TYPE.REQ_MEDIA_PTZ_CTL;
            request.m_nSeqID = pHeader->snSeq;
            request.m_lstData.Add(ctrl);
            return StrgClientMan.GetInstance().Request(request);
        }

        #endregion

        #region Answers and events

        /// <summary>
        /// The system manager's answer to a request of this session, sent to the client under the
        /// request's command and sequence.
        /// </summary>
        public int OnResponse(RequestObj ResObj)
        {
            ushort nSeq = (ushort)ResObj.m_nSeqID;
            ushort nWait = TakeWaitCmd(nSeq);
            if (nWait == 0)
                return -1;

            byte nCmd = (byte)(nWait & 0xFF);
            byte nSubCmd = (byte)(nWait >> 8);
            bool bOK = ResObj.m_nResCode == RES_CODE.RES_OK;
            uint nResCode = bOK ? RES_SUCCESS
                          : (ResObj.m_nResCode == RES_CODE.INVALID_USER_RES ? RES_USERNOFOUND
                          : (ResObj.m_nResCode == RES_CODE.INVALID_PWD_RES ? RES_PASSWDINVALID : RES_DO_NOT_HAVE_AUTHORITY));
            XMLHelper xmlBody = null;

            switch (ResObj.m_nCommand)
            {
                case REQ_TYPE.C_REQ_TYPE_CHECK_ID:
                    if (bOK)
                        SetLoginUser();
                    break;

                case REQ_TYPE.REQ_MEDIA_OPEN:
                    if (bOK && ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is MediaReq)
                        xmlBody = AddMediaRequest((MediaReq)ResObj.m_lstData[0]);
                    else if (ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is MediaReq)
                        MediaCenter.GetInstance().DeleteMediaRequest(((MediaReq)ResObj.m_lstData[0]).m_nMediaID, true);
                    break;

                case REQ_TYPE.SEARCH_CALENDAR:
                    if (bOK && ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is SearchTime)
                        xmlBody = MakeCalendarXML((SearchTime)ResObj.m_lstData[0]);
                    break;

                case REQ_TYPE.SEARCH_TIMERECORD:
                    if (bOK && ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is SearchTime)
                        xmlBody = MakeTimeXML((SearchTime)ResObj.m_lstData[0]);
                    break;

                case REQ_TYPE.C_REQ_TYPE_OVERLAPTRACK_SEARCH:
                    if (bOK && ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is OverlapTrack)
                    {
                        OverlapTrack track = (OverlapTrack)ResObj.m_lstData[0];
                        List<uint> lstTrack = track.m_lstTrackValue ?? new List<uint>();
                        xmlBody = new XMLHelper("OVERLAP_TRACK");
                        xmlBody.SetAttribute("m_nTrack", lstTrack.Count);
                        foreach (uint value in lstTrack)
                        {
                            xmlBody.BeginNode("TRACK");
                            xmlBody.SetAttribute("value", value);
                            xmlBody.EndNode();
                        }
                    }
                    break;

                case REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS:
                case REQ_TYPE.C_REQ_TYPE_GET_PTZ_POS_SPEED:
                    if (bOK && ResObj.m_lstData.Count > 0 && ResObj.m_lstData[0] is PtzPos)
                    {
                        PtzPos pos = (PtzPos)ResObj.m_lstData[0];
                        xmlBody = new XMLHelper("PTZ_POS");
                        xmlBody.SetAttribute("uid", pos.m_nUID);
                        xmlBody.SetAttribute("pan", pos.m_nPan);
                        xmlBody.SetAttribute("tilt", pos.m_nTilt);
                        xmlBody.SetAttribute("zoom", pos.m_nZoom);
                        xmlBody.SetAttribute("speed", pos.m_nSpeed);
                    }
                    break;
            }

            SendResponse(nCmd, nSubCmd, nSeq, nResCode, xmlBody);

            // A refused login closes the session once the answer is out.
            if (ResObj.m_nCommand == REQ_TYPE.C_REQ_TYPE_CHECK_ID && !bOK)
                m_User = new User();
            return 0;
        }

        /// <summary>
        /// The logged-in user's camera list and rights come from the user object the system
        /// manager published (ObjectCenter).
        /// </summary>
        protected void SetLoginUser()
        {
            User user = ObjectCenter.GetInstance().GetObject(m_User.m_nUID) as User;
            if (user != null && user.m_strName == m_User.m_strName)
            {
                m_User.m_lstAuthCameraUID = new List<uint>(user.m_lstAuthCameraUID);
                m_User.m_nFuncPermission = user.m_nFuncPermission;
            }

            foreach (BaseSession session in StrgClientMan.GetInstance().GetSessionListWithParentSessID(m_nSessID))
            {
                if (session is MediaSession)
                    ((MediaSession)session).m_User = m_User;
            }
        }

        protected XMLHelper AddMediaRequest(MediaReq req)
        {
            if (MediaCenter.GetInstance().GetMediaRequest(req.m_nMediaID) == null)
            {
                MediaReqData ReqData = new MediaReqData();
                ReqData.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
                ReqData.m_nSessID = m_nSessID;
                ReqData.m_nUID = req.m_nUID;
                ReqData.m_nMediaID = req.m_nMediaID;
                ReqData.m_nStreamType = req.m_nStreamType;
                if (req.m_aOID != null)
                    Buffer.BlockCopy(req.m_aOID, 0, ReqData.m_aOID, 0, Math.Min(10, req.m_aOID.Length));
                ReqData.m_bMediaOpen = true;
                ReqData.m_MediaSess = StrgClientMan.GetInstance().GetSessionWithParentSessID(m_nSessID, STREAM_TYPE.MEDIA_STREAM_VIDEO) as MediaSession;
                MediaCenter.GetInstance().AddMediaRequest(ReqData);
            }
            if (req.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST && req.m_strMulticastIP != null)
                MediaCenter.GetInstance().AddMulticastMemberShip(req);

            XMLHelper xml = new XMLHelper("MEDIA_ITEM");
            xml.SetAttribute("_cameraID", req.m_nUID);
            xml.SetAttribute("_mediaType", (int)(req.m_nStreamType == STREAM_TYPE.STREAM_MAIN ? 1 : 2));
            if (req.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST && req.m_strMulticastIP != null)
            {
                xml.SetAttribute("_multicastAddress", BitConverter.ToUInt32(IPAddress.Parse(req.m_strMulticastIP).GetAddressBytes(), 0));
                xml.SetAttribute("_multicastPort", req.m_nMulticastPort);
                xml.SetAttribute("_multicastMediaID", req.m_nMulticastMID);
            }
            return xml;
        }

        /// <summary>DAY day= record= for each day of the month searched.</summary>
        protected XMLHelper MakeCalendarXML(SearchTime search)
        {
            XMLHelper xml = new XMLHelper("SEARCH_CALENDAR");
            for (int day = 1; day <= 31; day++)
            {
                xml.BeginNode("DAY");
                xml.SetAttribute("day", day);
                xml.SetAttribute("record", (search.m_aCalendar != null && day < search.m_aCalendar.Length && search.m_aCalendar[day] != 0) ? 1 : 0);
                xml.EndNode();
            }
            return xml;
        }

        /// <summary>One RESULT_TIME per camera holding a TIMELINE per recorded interval.</summary>
        protected XMLHelper MakeTimeXML(SearchTime search)
        {
            XMLHelper xml = new XMLHelper("SEARCH_TIME");
            List<uint> lstUID = new List<uint>();
            List<List<SearchTime.RecordTime>> lstTimes = new List<List<SearchTime.RecordTime>>();
            foreach (SearchTime.RecordTime rec in search.m_lstRecTime)
            {
                uint uid = RecordTimeUID(rec);
                int idx = lstUID.IndexOf(uid);
                if (idx < 0)
                {
                    lstUID.Add(uid);
                    lstTimes.Add(new List<SearchTime.RecordTime>());
                    idx = lstUID.Count - 1;
                }
                lstTimes[idx].Add(rec);
            }

            for (int i = 0; i < lstUID.Count; i++)
            {
                xml.BeginNode("RESULT_TIME");
                xml.SetAttribute("uid", lstUID[i]);
                foreach (SearchTime.RecordTime rec in lstTimes[i])
                {
                    xml.BeginNode("TIMELINE");
                    xml.SetAttribute("time_start", (uint)NVRUtil.ConvertDateTimeToTimeT(rec.m_tStart, DateTimeKind.Utc));
                    xml.SetAttribute("time_end", (uint)NVRUtil.ConvertDateTimeToTimeT(rec.m_tEnd, DateTimeKind.Utc));
                    xml.SetAttribute("record_type", ToClientRecordType(rec.m_nRecType));
                    xml.EndNode();
                }
                xml.EndNode();
            }
            return xml;
        }

        /// <summary>The camera of a found interval: by its OID, else the UID held in the first four bytes.</summary>
        protected static uint RecordTimeUID(SearchTime.RecordTime rec)
        {
            Unit unit = (rec.m_aOID != null && rec.m_aOID.Length == 10) ? ObjectCenter.GetInstance().GetObject(rec.m_aOID) : null;
            if (unit != null)
                return unit.m_nUID;
            return (rec.m_aOID != null && rec.m_aOID.Length >= 4) ? BitConverter.ToUInt32(rec.m_aOID, 0) : 0;
        }

        #endregion
    }
}
