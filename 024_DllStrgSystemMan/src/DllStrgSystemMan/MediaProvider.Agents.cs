using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;
using CommonUtil;

namespace DllStrgSystemMan
{
    partial class MediaProvider
    {
        /// <summary>
        /// The agent of the requested source: a main stream shares the agent already open on the
        /// same video source; any other stream gets its own agent with the given media ID.
        /// </summary>
        public MediaAgent CreateMediaAgent(MediaReq MedReq, uint nAgentMID)
        {
            MediaAgent Agent;

            if (nAgentMID == 0)
            {
                Agent = GetMediaAgentWithVideoUID(MedReq.m_nVideoUID, MedReq.m_nStreamType);
                if (Agent != null)
                    return Agent;
                nAgentMID = GetNextMediaID();
            }

            Agent = new MediaAgent();
            Agent.m_nUID = MedReq.m_nUID;
            Agent.m_nDeviceUID = MedReq.m_nParentUID;
            Agent.m_nVideoUID = MedReq.m_nVideoUID;
            Agent.m_nStreamType = MedReq.m_nStreamType;
            Agent.m_nAgentMID = nAgentMID;

            Camera Cam = m_ObjCenter.GetUnitWithUID(MedReq.m_nUID) as Camera;
            if (Cam != null)
            {
                Agent.m_nDeviceUID = Cam.m_nParentPID;
                Agent.m_bCovert = Cam.m_bCovert != 0;
                Agent.m_bVideoOn = Cam.m_bVideoOn != 0;
                Agent.m_bAudioOn = Cam.m_bAudioOn != 0;
                if (Cam.m_byteOID != null)
                    Buffer.BlockCopy(Cam.m_byteOID, 0, Agent.m_btUID, 0, Math.Min(Cam.m_byteOID.Length, Agent.m_btUID.Length));

                if (MedReq.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST)
                {
                    StorageServer Storage = (StorageServer)m_ObjCenter.GetUnitWithUID(DEF_NETWORK.LOCAL_STORAGE_UID);
                    Agent.SetMulticastInfo(GetNextMediaID(), Cam.m_strMulticastAddress,
                        (UInt16)Storage.m_NetworkInfo.m_nMulticastPort, (UInt16)Storage.m_NetworkInfo.m_nMulticastTTL);
                }
            }

            lock (m_lstMediaAgent)
                m_lstMediaAgent.Add(Agent);

            return Agent;
        }

        /// <summary>
        /// The answer of the device (or record) manager to an agent's open: a refused open takes
        /// the requester's token back. The answer then goes on to the requester.
        /// </summary>
        public int Res_MediaOpen(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
                return -1;

            MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
            MediaAgent Agent = GetMediaAgent(MedReq.m_nAgentMID);
            if (Agent != null && ResObj.m_nResCode != RES_CODE.RES_OK)
            {
                Agent.DeleteMediaToken(MedReq.m_nMediaID);
                if (Agent.GetMediaTokenCount() == 0)
                    Agent.m_bMediaOpened = false;
            }

            return StrgSystemMan.GetInstance().OnResponseEx(ResObj);
        }

        /// <summary>
        /// A frame of an agent's stream goes to every token of the agent, under the token's own
        /// media ID: the recorder's through the record queue, the others to their manager.
        /// </summary>
        public int OnMedia(MediaObj MedObj)
        {
            MediaAgent Agent = GetMediaAgent(MedObj.m_nMediaID);
            if (Agent == null)
                return -1;

            uint nTick = Win32API.GetTickCount();
            Agent.m_tLastMediaReceived = nTick;
            if (MedObj.m_nMediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO)
                Agent.m_tLastMediaReceivedVideo = nTick;
            else
                Agent.m_tLastMediaReceivedAudio = nTick;

            // A mail waiting for this camera (Req_SendEmail) goes now, a JPEG frame as its picture.
            RequestObj EmailReqObj = null;
            if (MedObj.m_nMediaType == MEDIA_TYPE.MEDIA_TYPE_VIDEO)
            {
                lock (m_dicEmail)
                {
                    if (m_dicEmail.TryGetValue(Agent.m_nAgentMID, out EmailReqObj))
                        m_dicEmail.Remove(Agent.m_nAgentMID);
                }
            }
            if (EmailReqObj != null)
            {
                Email email = (Email)EmailReqObj.m_lstData[0];
                if (MedObj.m_nCodecType == CODEC_TYPE.JPEG || MedObj.m_nCodecType == CODEC_TYPE.MJPEG)
                {
                    email.m_btEventImage = MedObj.m_btData;
                    email.m_nWidth = MedObj.m_nWidth;
                    email.m_nHeight = MedObj.m_nHeight;
                }
                StrgSystemMan.GetInstance().OnResponse(EmailReqObj);
            }

            MediaToken[] Tokens;
            lock (Agent.m_lstToken)
            {
                Tokens = Agent.m_lstToken.ToArray();
            }

            foreach (MediaToken Token in Tokens)
            {
                MediaObj TokenMedObj = MedObj.Copy();
                TokenMedObj.m_nMediaID = Token.m_nMediaID;

                if (Token.m_nReqMan == MAN_TYPE.MAN_VIDEOREC)
                {
                    SendMedia(TokenMedObj);
                }
                else
                {
                    IManInputSink InputSink = StrgSystemMan.GetInstance().GetInputSink(Token.m_nReqMan);
                    if (InputSink != null)
                        InputSink.OnMedia(TokenMedObj);
                }
            }

            return 0;
        }

        /// <summary>
        /// Once a second: an open stream that has brought nothing for 10 seconds is reported to
        /// its requesters as a media access error (once, until media comes again).
        /// </summary>
        public void OnTimer(object state)
        {
            MediaAgent[] Agents;
            lock (m_lstMediaAgent)
            {
                Agents = m_lstMediaAgent.ToArray();
            }

            uint nTick = Win32API.GetTickCount();
            foreach (MediaAgent Agent in Agents)
            {
                if (!Agent.m_bMediaOpened)
                    continue;

                bool bStale = Win32API.GetTickDiff(Agent.m_tLastMediaReceived, nTick) > 10000;
                if (bStale && !Agent.m_bMediaAccessError)
                {
                    Agent.m_bMediaAccessError = true;
                    Agent.Evt_MediaEvent(EVENT_TYPE.MEDIA_ACCESS_ERROR);
                }
                else if (!bStale)
                {
                    Agent.m_bMediaAccessError = false;
                }
            }

            System.Threading.Timer Timer = m_Timer;
            if (Timer != null)
                Timer.Change(1000, 0);
        }
    }
}
