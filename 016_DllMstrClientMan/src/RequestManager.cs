using System;
using System.Xml.Linq;

using CommonLib;
using CommonLib.Units;
using CommonLib.Network;
using DataMan.Utility;

namespace DllMstrClientMan
{
    /// <summary>
    /// Turns a client's request (VNP command header + XML body) into a RequestObj for the system
    /// manager and hands it over through MstrClientMan.
    /// </summary>
    class RequestManager
    {
        // Command code after the last one of VNPE_COMMAND_ID (the clients number them on).
        private const byte CMD_GET_TIMEZONE_INFO = 0x44;

        /// <summary>
        /// Builds the RequestObj for the command of the header and sends it to the system manager.
        /// Returns null for a command the master does not serve. The system manager answers in the
        /// RequestObj itself, except for creates and deletes, which it answers later (OnResponse).
        /// </summary>
        public RequestObj RequestToSysMan(ushort sessionID, byte command, byte commandSub, ushort sequence, XElement body)
        {
            RequestObj reqObj = new RequestObj();
            reqObj.m_lSessionID = sessionID;
            reqObj.m_nSeqID = sequence;

            switch ((VNPE_COMMAND_ID)command)
            {
                case VNPE_COMMAND_ID.CMD_GET_OBJECT:
                    reqObj.m_nCommand = REQ_TYPE.GET;
                    reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                    reqObj.m_bSyncResponse = true;
                    break;

                case (VNPE_COMMAND_ID)CMD_GET_TIMEZONE_INFO:
                    reqObj.m_nCommand = REQ_TYPE.GET_TIMEZONE_INFO;
                    reqObj.m_bSyncResponse = true;
                    break;

                case VNPE_COMMAND_ID.CMD_ADD_OBJECT:
                    {
                        Unit unit = ConvertXmlToUnit(body);
                        if (unit == null)
                            return null;
                        reqObj.m_nCommand = REQ_TYPE.CREATE_OBJECT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                        reqObj.m_nStorageUID = unit.m_nParentPID;
                        reqObj.m_lstData.Add(unit);
                    }
                    break;

                case VNPE_COMMAND_ID.CMD_DELETE_OBJECT:
                    {
                        Unit unit = new Unit();
                        unit.m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid"));
                        reqObj.m_nCommand = REQ_TYPE.DELETE_OBJECT;
                        reqObj.m_nSubCommand = SUB_REQ_TYPE.UNIT;
                        reqObj.m_lstData.Add(unit);
                    }
                    break;

                default:
                    return null;
            }

            MstrClientMan.GetInstance().RequestToSysMan(reqObj);
            return reqObj;
        }

        /// <summary>
        /// A new object as the client describes it (the attributes of its VNP_* object); only the
        /// kinds a client creates on the master: cameras.
        /// </summary>
        private Unit ConvertXmlToUnit(XElement body)
        {
            if (body == null)
                return null;

            switch (body.Name.LocalName)
            {
                case "CAMERA":
                    {
                        Camera camera = new Camera();
                        camera.m_nType = UNIT_TYPE.CAMERA;
                        camera.m_nUID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "uid"));
                        camera.m_strName = XMLHelper.GetAttribute(body, "name");
                        camera.m_nParentPID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "parent_p_uid"));
                        camera.m_nParentLID = XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "parent_l_uid"));
                        camera.m_byteOID = ConvertHexToOID(XMLHelper.GetAttribute(body, "oid"));
                        camera.m_bVideoOn = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "video_on"));
                        camera.m_bAudioOn = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "audio_on"));
                        camera.m_bCovert = (int)XMLHelper.ToUInt32(XMLHelper.GetAttribute(body, "covert_on"));
                        return camera;
                    }
                default:
                    return null;
            }
        }

        /// <summary>Two hex digits per byte, as the clients write an oid; 10 bytes.</summary>
        private byte[] ConvertHexToOID(string hex)
        {
            byte[] oid = new byte[10];
            for (int i = 0; i < oid.Length && (i * 2 + 2) <= hex.Length; i++)
                oid[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return oid;
        }
    }
}
