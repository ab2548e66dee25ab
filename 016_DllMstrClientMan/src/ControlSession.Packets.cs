using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;

using NetServerLib;

using CommonUtil;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.Network;
using DataMan.Utility;
using VNPE_SUB_COMMAND_ID = DataMan.Enumerations.VNPE_SUB_COMMAND_ID;

namespace DllMstrClientMan
{
    /// <summary>
    /// The receive side of a client connection: VNP command headers (38 bytes, body length at
    /// offset 22) with XML bodies in, responses and events out.
    /// </summary>
    public partial class ControlSession
    {
        private const int CMD_HEADER_SIZE = 38;
        private const int EVT_HEADER_SIZE = 26;
        private const ushort VNP_PTR = 2;           // response
        private const ushort VNP_PTE = 3;           // event

        // Command codes after the last one of VNPE_COMMAND_ID (the clients number them on).
        private const byte CMD_RET_SETUP_AUTH = 0x43;
        private const byte CMD_GET_SETUP_AUTH = 0x45;
        private const byte CMD_GET_ABS_SETUP_AUTH = 0x46;
        private const byte CMD_GET_PASSWORD = 0x50;

        /// <summary>Headers of requests answered later (through OnResponse), by sequence.</summary>
        private Dictionary<ushort, byte[]> m_dicPendingHeader = new Dictionary<ushort, byte[]>();

        #region Override BaseSession Method

        protected override bool IsDoneRecvPacket(RecvPacket packet)
        {
            if (packet.RecvLength < CMD_HEADER_SIZE)
                return false;

            if (packet.PacketLength == 0)
            {
                byte[] buffer = packet.Buffer;
                if (buffer[0] != (byte)'V' || buffer[1] != (byte)'N' || buffer[2] != (byte)'P')
                {
                    OutputDebugString(1, string.Format("[ControlSession.IsDoneRecvPacket] not a VNP packet sid[{0}]", nSessID));
                    DisConnect();
                    return false;
                }
                packet.PacketLength = CMD_HEADER_SIZE + (int)BitConverter.ToUInt32(buffer, 22);
            }

            return packet.RecvLength >= packet.PacketLength;
        }

        public override void OnReceived(RecvPacket packet)
        {
            // Every packet from the client counts as a sign of life.
            m_lastTickCount = Win32API.GetTickCount();

            byte[] header = new byte[CMD_HEADER_SIZE];
            Buffer.BlockCopy(packet.Buffer, 0, header, 0, CMD_HEADER_SIZE);
            byte command = header[14];
            byte commandSub = header[15];
            ushort sequence = BitConverter.ToUInt16(header, 16);

            XElement body = null;
            byte[] data = null;
            if (packet.PacketLength > CMD_HEADER_SIZE)
            {
                data = new byte[packet.PacketLength - CMD_HEADER_SIZE];
                Buffer.BlockCopy(packet.Buffer, CMD_HEADER_SIZE, data, 0, data.Length);
                XMLHelper xmlHelper = new XMLHelper(packet.Buffer, CMD_HEADER_SIZE);
                if (xmlHelper.HasDoc)
                    body = xmlHelper.GetRootElement();
                if (body == null)
                    body = GetLeadingXml(data);
            }

            try
            {
                switch (command)
                {
                    case (byte)VNPE_COMMAND_ID.CMD_LOGIN:
                        ReceiveLogin(header, body);
                        break;

                    case (byte)VNPE_COMMAND_ID.CMD_LOGOUT:
                        DoLogout();
                        SendResponse(header, VNP_RES_CODE.SUCCESS, null);
                        break;

                    case (byte)VNPE_COMMAND_ID.CMD_HEARTBEAT:
                        ReceiveHeartBeat(packet);
                        break;

                    case CMD_GET_SETUP_AUTH:
                        {
                            RequestObj reqObj = new RequestObj();
                            reqObj.m_lSessionID = (ushort)nSessID;
                            reqObj.m_nSeqID = sequence;
                            ManageSetupAuthentication(reqObj);
                            XMLHelper xmlHelper = new XMLHelper("SETUP_AUTH");
                            xmlHelper.SetAttribute("result", reqObj.m_nResCode == RES_CODE.SUCCESS ? 1 : 0);
                            SendResponse(header, m_ResMan.GetResCode(reqObj.m_nResCode), xmlHelper.XmlToArray());
                        }
                        break;

                    case CMD_GET_ABS_SETUP_AUTH:
                        {
                            // The system manager decides with the client types of all sessions.
                            RequestObj reqObj = new RequestObj();
                            reqObj.m_lSessionID = (ushort)nSessID;
                            reqObj.m_nSeqID = sequence;
                            reqObj.m_nCommand = REQ_TYPE.GET_ABS_SETUP_AUTH;
                            lock (m_dicPendingHeader)
                            {
                                m_dicPendingHeader[sequence] = header;
                            }
                            ManageSetupABSAuthentication(reqObj);
                            AnswerUnlessLater(sequence, reqObj);
                        }
                        break;

                    case CMD_GET_PASSWORD:
                        ReceivePasswordQuery(header, body);
                        break;

                    case CMD_RET_SETUP_AUTH:
                        m_clientType = CLIENT_TYPE.CONTROL_CLIENT_TYPE;
                        SendResponse(header, VNP_RES_CODE.SUCCESS, null);
                        break;

                    default:
                        if (m_CurrentUser == null)
                        {
                            SendResponse(header, VNP_RES_CODE.DO_NOT_HAVE_AUTHORITY, null);
                            break;
                        }
                        ReceiveRequest(header, body, data);
                        break;
                }
            }
            catch (Exception ex)
            {
                OutputDebugString(1, string.Format("[ControlSession.OnReceived][EXCEPTION] sid[{0}] cmd[{1}] {2}", nSessID, command, ex));
                SendResponse(header, VNP_RES_CODE.OBJ_FAIL_TO_SEND, m_ResMan.ConvertFailToWXMLPacket(command));
            }
        }

        public override void OnSent(SendPacket packet)
        {
        }

        #endregion

        #region Requests

        /// <summary>
        /// REQ_LOGIN body: id, password (encrypted unless is_password_encryption is 0), ip_addr,
        /// mode, com_majorversion, is_save_login_log. reserved2 of the header picks the protocol.
        /// </summary>
        private void ReceiveLogin(byte[] header, XElement body)
        {
            SetProtocolTypeWhenLogin(header[34]);

            byte mode = (byte)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "mode"));
            m_clientType = GetClientType(mode);
            m_nPasswordEncryted = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "is_password_encryption", "1"));

            User loginUser = new User();
            loginUser.m_strName = XMLHelper.GetAttribute(body, "id");
            loginUser.m_strPassword = XMLHelper.GetAttribute(body, "password");
            if (m_nPasswordEncryted == 1)
                loginUser.m_strPassword = Encrypt.DecryptString(loginUser.m_strPassword);
            loginUser.m_loginMode = LOGIN_MODE.CONTROL;
            loginUser.m_strClientIPAddress = GetRemoteIPEndPoint().Address.ToString();
            loginUser.m_strIPAddress = XMLHelper.GetAttribute(body, "ip_addr");
            loginUser.m_bSaveLoginLog = XMLHelper.GetAttribute(body, "is_save_login_log") == "1";

            // Sessions that are gone leave the system manager's login list before this one counts.
            RequestClientLoginSessionToSysMan(new RequestObj { m_nCommand = REQ_TYPE.LOGIN, m_lSessionID = (ushort)nSessID });

            RequestObj reqObj = new RequestObj();
            reqObj.m_lSessionID = (ushort)nSessID;
            reqObj.m_nSeqID = BitConverter.ToUInt16(header, 16);
            reqObj.m_nCommand = REQ_TYPE.LOGIN;
            reqObj.m_nParam = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "com_majorversion"));
            reqObj.m_bSyncResponse = true;
            reqObj.m_lstData.Add(loginUser);
            MstrClientMan.GetInstance().RequestToSysMan(reqObj);

            if (reqObj.m_nResCode != RES_CODE.SUCCESS)
            {
                OutputDebugString(1, string.Format("[ControlSession.ReceiveLogin] login refused user[{0}] res[{1}] sid[{2}]", loginUser.m_strName, reqObj.m_nResCode, nSessID));
                SendResponse(header, m_ResMan.GetResCode(reqObj.m_nResCode), null);
                return;
            }

            SetCurrentUserGroup((User)reqObj.m_lstData[0]);
            SendResponse(header, VNP_RES_CODE.SUCCESS, m_ResMan.ConvertResObjToWXMLPacket(reqObj));
        }

        /// <summary>
        /// REQ_PASSWORD id: the password of that user (encrypted, as the object list carries it) for a program of this
        /// machine that has no login yet (the CGI server's DataMan); refused to other hosts.
        /// </summary>
        private void ReceivePasswordQuery(byte[] header, XElement body)
        {
            if (!System.Net.IPAddress.IsLoopback(GetRemoteIPEndPoint().Address))
            {
                SendResponse(header, VNP_RES_CODE.DO_NOT_HAVE_AUTHORITY, null);
                return;
            }

            RequestObj reqObj = new RequestObj();
            reqObj.m_lSessionID = (ushort)nSessID;
            reqObj.m_nSeqID = BitConverter.ToUInt16(header, 16);
            reqObj.m_nCommand = REQ_TYPE.GET;
            reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
            reqObj.m_bSyncResponse = true;
            MstrClientMan.GetInstance().RequestToSysMan(reqObj);

            string id = XMLHelper.GetAttribute(body, "id");
            foreach (BaseObj obj in reqObj.m_lstData)
            {
                User user = obj as User;
                if (user != null && user.m_nType == UNIT_TYPE.USER && user.m_strName == id)
                {
                    XMLHelper xmlHelper = new XMLHelper("PASSWORD");
                    xmlHelper.SetAttribute("password", Encrypt.EncryptString(user.m_strPassword));
                    SendResponse(header, VNP_RES_CODE.SUCCESS, xmlHelper.XmlToArray());
                    return;
                }
            }
            SendResponse(header, VNP_RES_CODE.USERNOFOUND, null);
        }

        /// <summary>
        /// The XML in front of other data (a config import's file): up to the end of its root,
        /// which has no children (null when there is none).
        /// </summary>
        private static XElement GetLeadingXml(byte[] data)
        {
            for (int i = 0; i + 1 < data.Length; i++)
            {
                if (data[i] == (byte)'/' && data[i + 1] == (byte)'>')
                {
                    XMLHelper xmlHelper = new XMLHelper(data.Take(i + 2).ToArray(), 0);
                    return xmlHelper.HasDoc ? xmlHelper.GetRootElement() : null;
                }
            }
            return null;
        }

        private void ReceiveRequest(byte[] header, XElement body, byte[] data)
        {
            ushort sequence = BitConverter.ToUInt16(header, 16);

            lock (m_dicPendingHeader)
            {
                m_dicPendingHeader[sequence] = header;
            }

            RequestObj reqObj = m_ReqMan.RequestToSysMan((ushort)nSessID, header[14], header[15], sequence, body, data);
            if (reqObj == null)
            {
                TakePendingHeader(sequence);
                SendResponse(header, VNP_RES_CODE.PARAM_INVALID, m_ResMan.ConvertFailToWXMLPacket(header[14]));
                return;
            }

            // What the system manager handed to the storage (its requestor is still on the request)
            // is answered when the storage has answered (OnResponse), and so are a config import and
            // a system init; unless the system manager refused it at once.
            AnswerUnlessLater(sequence, reqObj);
        }

        private void AnswerUnlessLater(ushort sequence, RequestObj reqObj)
        {
            bool bAnswerLater = (reqObj.m_Requestor.Count > 1 || reqObj.m_nCommand == REQ_TYPE.REQ_CONFIG_IMPORT
                || reqObj.m_nCommand == REQ_TYPE.REQ_SYSTEM_INIT)
                && reqObj.m_nResCode == RES_CODE.SUCCESS;
            if (!bAnswerLater)
            {
                byte[] pending = TakePendingHeader(sequence);
                if (pending != null)
                    SendAnswer(pending, reqObj);
            }
        }

        private byte[] TakePendingHeader(ushort sequence)
        {
            byte[] header = null;
            lock (m_dicPendingHeader)
            {
                if (m_dicPendingHeader.TryGetValue(sequence, out header))
                    m_dicPendingHeader.Remove(sequence);
            }
            return header;
        }

        #endregion

        #region Responses and events

        /// <summary>The system manager's answer to a request of this session.</summary>
        public void OnResponse(RequestObj reqObj)
        {
            byte[] header = TakePendingHeader((ushort)reqObj.m_nSeqID);
            if (header == null)
            {
                // Answered already (or a request this session never sent).
                header = MakeCmdHeader(0, 0, (ushort)reqObj.m_nSeqID, 0, 0);
                header[14] = m_ResMan.GetCommandID(reqObj.m_nCommand);
            }
            SendAnswer(header, reqObj);
        }

        private void SendAnswer(byte[] header, RequestObj reqObj)
        {
            // A failure carries the empty body the client parses all the same; a refused change
            // carries the unit of the request (the client looks for it in the answer).
            byte[] body = null;
            if (reqObj.m_nResCode == RES_CODE.SUCCESS || reqObj.m_nCommand == REQ_TYPE.UPDATE_OBJECT)
                body = m_ResMan.ConvertResObjToWXMLPacket(reqObj);
            else
                body = m_ResMan.ConvertFailToWXMLPacket(header[14]);
            // A scan's and an IP install's answer go under the kind of server they are about, where the client takes them.
            if (header[14] == (byte)VNPE_COMMAND_ID.CMD_AUTO_SCAN || header[14] == (byte)VNPE_COMMAND_ID.CMD_IP_INSTALL)
                header[15] = (byte)(header[15] == (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_NVR ? VNPE_SUB_COMMAND_ID.CMD_SUB_STORAGE_SERVER : VNPE_SUB_COMMAND_ID.CMD_SUB_ENCODER_SERVER);
            SendResponse(header, m_ResMan.GetResCode(reqObj.m_nResCode), body);
        }

        /// <summary>An event of the system manager: sent to the client when it concerns it.</summary>
        public void OnEvent(EventObj evtObj)
        {
            if (m_CurrentUser == null && evtObj.m_nCommand != EVENT_TYPE.RET_ABS_SETUP_AUTH)
                return;

            uint eventID = 0;
            byte[] body = m_EvtMan.ConvertEvtObjToWXMLPacket(evtObj, ref eventID);
            if (body == null)
                return;

            byte[] header = new byte[EVT_HEADER_SIZE];
            MakeVnpHeader(header, VNP_PTE);
            Buffer.BlockCopy(BitConverter.GetBytes(eventID), 0, header, 14, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(nSessID), 0, header, 18, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)body.Length), 0, header, 22, 4);
            Send(header, body);
        }

        /// <summary>The answer to a heartbeat: the header back, without a body.</summary>
        private void ResponseHeartBeat(RecvPacket packet)
        {
            byte[] header = new byte[CMD_HEADER_SIZE];
            Buffer.BlockCopy(packet.Buffer, 0, header, 0, CMD_HEADER_SIZE);
            SendResponse(header, VNP_RES_CODE.SUCCESS, null);
        }

        /// <summary>
        /// Setup is granted to one session at a time: refused while another session holds it
        /// (reqObj.m_lstData: SessionInfo of every session). The holder becomes an admin client.
        /// </summary>
        private void CheckSetupAuthentication(RequestObj reqObj)
        {
            reqObj.m_nResCode = RES_CODE.SUCCESS;
            foreach (BaseObj obj in reqObj.m_lstData)
            {
                SessionInfo info = (SessionInfo)obj;
                if (info.m_sessionID != nSessID && info.m_clientType == CLIENT_TYPE.ADMIN_CLIENT_TYPE)
                {
                    reqObj.m_nResCode = RES_CODE.RES_ERR_FORBIDDEN;
                    return;
                }
            }
            m_clientType = CLIENT_TYPE.ADMIN_CLIENT_TYPE;
        }

        private void SendResponse(byte[] requestHeader, uint rescode, byte[] body)
        {
            byte[] header = new byte[CMD_HEADER_SIZE];
            Buffer.BlockCopy(requestHeader, 0, header, 0, CMD_HEADER_SIZE);
            MakeVnpHeader(header, VNP_PTR);
            Buffer.BlockCopy(BitConverter.GetBytes(nSessID), 0, header, 18, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(body == null ? 0u : (uint)body.Length), 0, header, 22, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(rescode), 0, header, 26, 4);
            Send(header, body);
        }

        private byte[] MakeCmdHeader(byte command, byte commandSub, ushort sequence, uint length, uint rescode)
        {
            byte[] header = new byte[CMD_HEADER_SIZE];
            header[14] = command;
            header[15] = commandSub;
            Buffer.BlockCopy(BitConverter.GetBytes(sequence), 0, header, 16, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(length), 0, header, 22, 4);
            Buffer.BlockCopy(BitConverter.GetBytes(rescode), 0, header, 26, 4);
            return header;
        }

        /// <summary>The 14 bytes every packet starts with: "VNP", product, type, version, CRC.</summary>
        private static void MakeVnpHeader(byte[] header, ushort type)
        {
            header[0] = (byte)'V';
            header[1] = (byte)'N';
            header[2] = (byte)'P';
            header[3] = 0;
            Buffer.BlockCopy(BitConverter.GetBytes(type), 0, header, 4, 2);
            Array.Clear(header, 6, 8);
        }

        private void Send(byte[] header, byte[] body)
        {
            byte[] packet = new byte[header.Length + (body == null ? 0 : body.Length)];
            Buffer.BlockCopy(header, 0, packet, 0, header.Length);
            if (body != null)
                Buffer.BlockCopy(body, 0, packet, header.Length, body.Length);
            BeginSend(new SendPacket(m_Sock, packet));
        }

        #endregion
    }
}
