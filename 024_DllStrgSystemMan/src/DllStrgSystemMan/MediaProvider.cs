/*
 * Keeps a list of media agents, one per camera video stream, and routes media open, close and
 * control requests, their responses, device events and mail requests to the agent that owns each
 * stream. The agent list is locked on itself for every access. Agents are found by agent MID, by a
 * media ID held in one of their tokens, or by video source UID and stream type. New IDs come from
 * a 16-bit counter that skips any ID already in use. Frames passed to SendMedia are queued, up to
 * 640, and a thread started in the constructor delivers them to the video recorder manager's input
 * sink until its flag is cleared. When a camera's live or record source changes, that camera's
 * tokens move from the old source's main-stream agent to the new one, and the new stream is opened
 * when it is not already open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.IManager;
using CommonUtil;
using NiwLib;
using System.Threading;
using System.Net.Sockets;

namespace DllStrgSystemMan
{
    partial class MediaProvider : IDisposable
    {
        /// <summary>
        /// Runs SendMediaProc, which takes queued frames and hands them to the video recorder
        /// manager's input sink one at a time.
        /// </summary>
        public Thread m_OnMediaThread;
        /// <summary>
        /// Loop flag for SendMediaProc. The thread keeps delivering frames while it is true and
        /// returns after its current pass once ReleaseService or ReleaseResources sets it to false.
        /// </summary>
        public bool m_bMediaThread;
        /// <summary>
        /// Frames waiting for SendMediaProc. The queue object is also the lock for every access to
        /// it, and SendMedia keeps it at 640 entries or fewer.
        /// </summary>
        public Queue<MediaObj> m_lstMediaObj;
        public int m_nMediaObjSize;

        public Thread m_OnMediaThreadClient;
        public Queue<SendMediaObj> m_lstMediaObjClient;
        public Object m_objLock;

        protected ObjectCenter m_ObjCenter;
        /// <summary>
        /// Every live agent. The list is locked on itself for each lookup, insert and removal, and
        /// GetNextMediaID takes the same lock so a candidate ID is checked against a fixed set of
        /// agents.
        /// </summary>
        protected List<MediaAgent> m_lstMediaAgent;
        /// <summary>
        /// Last media ID handed out by GetNextMediaID. After the first call it always lies between
        /// 1 and 65535.
        /// </summary>
        protected uint m_nNextMediaID;
        /// <summary>
        /// Timer that calls OnTimer. ReleaseResources stops and disposes it before any agent is
        /// closed.
        /// </summary>
        protected System.Threading.Timer m_Timer;

        protected bool m_bFirst;
        protected uint m_nFirstTick;

        /// <summary>
        /// Serves only as the lock that lets one Req_MediaOpen run at a time. Req_MediaOpen empties
        /// it on every return path.
        /// </summary>
        protected List<String> m_lstReqMediaOpen;

        /// <summary>
        /// Mail requests waiting for a frame, keyed by the agent MID of the camera's main stream.
        /// At most one request waits per agent.
        /// </summary>
        protected Dictionary<uint, RequestObj> m_dicEmail;

        public MediaProvider(ObjectCenter ObjCen)
        {
            m_nNextMediaID = 0;
            m_lstMediaAgent = new List<MediaAgent>();
            m_ObjCenter = ObjCen;
            
            // The first call comes after 10 seconds. A period of 0 means the timer does not repeat
            // by itself.
            m_Timer = new System.Threading.Timer(this.OnTimer, this, 10000, 0);

            m_bFirst = true;

            m_lstReqMediaOpen = new List<string>();
            m_lstMediaObj = new Queue<MediaObj>();
            // m_bMediaThread is set before the thread starts, so SendMediaProc always enters its
            // loop.
            m_bMediaThread = true;
            // The sender thread starts inside the constructor, so SendMedia can queue frames as
            // soon as the object exists. The fields set after Start are not read by SendMediaProc.
            m_OnMediaThread = new Thread(SendMediaProc);
            m_OnMediaThread.Start();
            m_nMediaObjSize = 0;

            m_objLock = new object();

            m_dicEmail = new Dictionary<uint, RequestObj>();
        }

        /******************************************************************************/
        /******************************************************************************/
        private void ReleaseResources()
        {
            // The timer teardown sits in a guarded block, so a failure there still reaches the
            // finally block that closes all agents.
            try
            {
                if (m_Timer != null)
                {
                    m_Timer.Change(0, 0);
                    AutoResetEvent WaitHandle = new AutoResetEvent(false);
                    // Dispose with a wait handle signals the handle once any OnTimer callback
                    // still running has finished. The wait below therefore keeps a callback from
                    // overlapping with the agent teardown.
                    m_Timer.Dispose(WaitHandle);
                    if (!WaitHandle.WaitOne(-1, false))
                    {
                        WaitHandle.Close();
                    }

                    m_Timer = null;
                }
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(1, this, Utility.NiwFormat("[EXCEPTION] MediaProvider::~MediaProvider[ErrCode(-1)] : {0}", e.Message));
            }
            finally
            {
                m_Timer = null;
                // Agents are deleted even when the timer teardown throws. The agent list is then
                // set to null, and a lock on a null object throws, so no method that locks the
                // list may be called on this instance afterwards.
                DeleteMediaAgentAll();
                m_lstMediaAgent = null;
            }
            // Ends the SendMediaProc loop after its current pass. Frames still queued are
            // discarded by the Clear that follows.
            m_bMediaThread = false;
            m_lstMediaObj.Clear();
        }

        /******************************************************************************/
        /******************************************************************************/
        public int StopService()
        {
            // Closes and removes every agent but leaves the sender thread, the queue and the timer
            // in place. The agent list stays usable, so new opens can create agents again.
            DeleteMediaAgentAll();

            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int ReleaseService()
        {
            // Only stops the sender thread. Agents and the timer remain until Dispose.
            m_bMediaThread = false;
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Req_MediaOpen(RequestObj ReqObj)
        {
            MediaAgent MedAgent;
            MediaReq MediaReqObj;

            // With m_lstReqMediaOpen as the lock, two opens never run their media ID assignment
            // and agent creation at the same time.
            lock (m_lstReqMediaOpen)
            {
                m_lstReqMediaOpen.Add("devuser");
                // An empty request returns -1 and sends no response.
                if (ReqObj.m_lstData.Count == 0)
                {
                    m_lstReqMediaOpen.Clear();
                    return -1;
                }

                // Only the first data item is read. It must be a MediaReq, otherwise the cast
                // throws.
                MediaReqObj = (MediaReq)ReqObj.m_lstData[0];
                Unit MediaUnit = m_ObjCenter.GetUnitWithUID(MediaReqObj.m_nUID);
                if (MediaUnit != null)
                {
                    NVRUtil.OutputDebugString(2, this, Utility.NiwFormat("2---- MediaProvider [REQ] CMD[{0}],SUB_CMD[{1}],Seq[{2}],SID[{3}],UID[{4}],NAME[{5}],MID[{6}],ReqMan[{7}],VID[{8}]"
                        , ReqObj.m_nCommand, ReqObj.m_nSubCommand, ReqObj.m_nSeqID, ReqObj.m_lSessionID, MediaUnit.m_nUID, MediaUnit.m_strName, ReqObj.m_nSeqID, MediaReqObj.m_nMediaID, ReqObj.PeekLastManType(), MediaReqObj.m_nVideoUID));
                }

                // The test compares exact runtime types. A unit whose type derives from Camera
                // therefore takes the RES_INVALID_UID path below, the same as an unknown UID.
                if (MediaUnit != null && MediaUnit.GetType() == typeof(Camera))
                {
                    if (MediaReqObj.m_nStreamType == STREAM_TYPE.STREAM_MAIN)
                    {

                        // A main-stream open of a camera whose m_bActivated is 0 is answered at
                        // once with RES_NOT_ENABLED, and no agent is created.
                        if (((Camera)MediaUnit).m_bActivated == 0)
                        {
                            m_lstReqMediaOpen.Clear();
                            ReqObj.m_nResCode = RES_CODE.RES_NOT_ENABLED;
                            return StrgSystemMan.GetInstance().OnResponseEx(ReqObj);
                        }

                        // A media ID of 0 means the caller has none yet. A fresh ID is written
                        // into the request before the request reaches CreateMediaAgent and the
                        // agent.
                        if (MediaReqObj.m_nMediaID == 0)
                        {
                            MediaReqObj.m_nMediaID = GetNextMediaID();
                        }

                        // For the record manager, the video UID is the camera's record source when
                        // one is set, else the camera itself. For example, camera UID 7 with
                        // record source UID 12 gives VideoUID 12, and with record source 0 it
                        // gives 7.
                        if (ReqObj.PeekLastManType() == MAN_TYPE.MAN_VIDEOREC)
                        {
                            uint nVideoUID;
                            if (((Camera)MediaUnit).m_nRecordVideoSourceUID != 0)
                            {
                                nVideoUID = ((Camera)MediaUnit).m_nRecordVideoSourceUID;
                            }
                            else
                            {
                                nVideoUID = MediaUnit.m_nUID;
                            }
                            MediaReqObj.m_nVideoUID = nVideoUID;
                        }

                        MedAgent = CreateMediaAgent(MediaReqObj, 0);
                        // The agent's MID is written back into the request. Res_MediaClose later
                        // finds the agent through GetMediaAgent using this field.
                        MediaReqObj.m_nAgentMID = MedAgent.m_nAgentMID ;

                        // For multicast, the agent's group MID, address, port and TTL are copied
                        // into the request, so they travel with it into the agent's Req_MediaOpen.
                        if (MediaReqObj.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST)
                        {
                            MediaReqObj.m_nMulticastMID = MedAgent.m_nMulticastMID;
                            MediaReqObj.m_strMulticastIP = Utility.NiwFormat(MedAgent.m_strMulticastAddress);
                            MediaReqObj.m_nMulticastPort = MedAgent.m_nMulticastPort;
                            MediaReqObj.m_nTtl = MedAgent.m_nTtl;
                        }
                    }
                    else
                    {
                        if (MediaReqObj.m_nMediaID == 0)
                        {
                            MediaReqObj.m_nMediaID = GetNextMediaID();
                        }

                        // Non-main streams always use the camera's own UID as the video UID,
                        // whatever live or record source is configured.
                        MediaReqObj.m_nVideoUID = MediaUnit.m_nUID;
                        MedAgent = CreateMediaAgent(MediaReqObj, MediaReqObj.m_nMediaID);
                        MediaReqObj.m_nAgentMID = MedAgent.m_nAgentMID ;
                    }

                    // The agent's result is returned unchanged. This method sends no response of
                    // its own on this path.
                    int nRet = MedAgent.Req_MediaOpen(ReqObj);

                    m_lstReqMediaOpen.Clear();

                    return nRet; ;
                }

                m_lstReqMediaOpen.Clear();

                // Reached when the UID is unknown or the unit's type is not exactly Camera.
                ReqObj.m_nResCode = RES_CODE.RES_INVALID_UID;
                return StrgSystemMan.GetInstance().OnResponseEx(ReqObj);
            }
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Req_MediaClose(RequestObj ReqObj)
        {
            int nIdx;

            // An empty request returns -1 and sends no response.
            if (ReqObj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaAgent Agent;
            BaseObj BaseObj = new BaseObj();

            // The appended BaseObj is not a MediaReq, so the exact type test in the loop below
            // passes over it.
            ReqObj.m_lstData.Add(BaseObj);

            for (nIdx = 0; nIdx < ReqObj.m_lstData.Count; nIdx++)
            {
                // Each MediaReq entry is handled in turn. Other data types, including subclasses
                // of MediaReq, are skipped because the test compares exact types.
                if (ReqObj.m_lstData[nIdx].GetType() == typeof(MediaReq))
                {
                    MediaReq MediaReqObj = (MediaReq)ReqObj.m_lstData[nIdx];
                    Unit MediaUnit = m_ObjCenter.GetUnitWithUID(MediaReqObj.m_nUID);
                    if (MediaUnit != null)
                    {
                        NVRUtil.OutputDebugString(2, this, Utility.NiwFormat("[REQ]-1--- CMD[{0}],SUB_CMD[{1}],UID[{2}],VID[{3}],NAME[{4}],MediaID[{5}],Seq[{6}] ReqMan[{7}], MediaProvider", ReqObj.m_nCommand,
                        ReqObj.m_nSubCommand, MediaUnit.m_nUID, MediaReqObj.m_nVideoUID, MediaUnit.m_strName, MediaReqObj.m_nMediaID, ReqObj.m_nSeqID, ReqObj.PeekLastManType()));
                    }

                    // The lookup goes through the agents' tokens, so the media ID must belong to a
                    // token of some agent.
                    Agent = GetMediaAgentWithMediaID(MediaReqObj.m_nMediaID);
                    if (Agent != null)
                    {
                        // The agent's video UID replaces whatever the caller sent, so the close
                        // names the source this agent actually streams from.
                        MediaReqObj.m_nVideoUID = Agent.m_nVideoUID;
                        // For a multicast main stream, the close request is given the same group
                        // MID, address, port and TTL that the agent holds.
                        if (MediaReqObj.m_nStreamType == STREAM_TYPE.STREAM_MAIN
                            && MediaReqObj.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST)
                        {
                            MediaReqObj.m_nMulticastMID = Agent.m_nMulticastMID;
                            MediaReqObj.m_strMulticastIP = Utility.NiwFormat(Agent.m_strMulticastAddress);
                            MediaReqObj.m_nMulticastPort = Agent.m_nMulticastPort;
                            MediaReqObj.m_nTtl = Agent.m_nTtl;
                        }
                        Agent.Req_MediaClose(ReqObj);
                    }
                    else
                    {
                        // The first entry with no agent ends the whole request with
                        // RES_ALREADY_STOPPED. Entries before it have already been passed to their
                        // agents, and entries after it are not handled.
                        ReqObj.m_nResCode = RES_CODE.RES_ALREADY_STOPPED;
                        return StrgSystemMan.GetInstance().OnResponseEx(ReqObj);
                    }
                }
            }

            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Req_MediaControl(RequestObj ReqObj)
        {
            if (ReqObj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaAgent Agent;
            // Only the first media ID of the control object selects the agent, matched against
            // token media IDs. The item must be a MediaCtrl with at least one ID.
            MediaCtrl MediaCtrlObj = (MediaCtrl)ReqObj.m_lstData[0];
            Agent = GetMediaAgentWithMediaID(MediaCtrlObj.m_lstMediaID[0]);
            if (Agent == null)
            {
                // If no agent matches, the method returns -1 and sends no response.
                return -1;
            }

            return Agent.Req_MediaControl(ReqObj); ;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Res_MediaClose(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaAgent Agent;
            // Responses are routed by the agent MID that Req_MediaOpen stored in the request.
            MediaReq MediaReqObj = (MediaReq)ResObj.m_lstData[0];
            Agent = GetMediaAgent(MediaReqObj.m_nAgentMID);

            if (Agent == null)
            {
                // When the agent is already gone, the response goes on without any agent
                // processing.
                return StrgSystemMan.GetInstance().OnResponseEx(ResObj);
            }

            if (MediaReqObj.m_nPtclType == CLIENT_PROTOCOL_TYPE.PTCL_MULTICAST)
            {
                // Only the multicast MID is refreshed from the agent here. Address, port and TTL
                // are left as the response carries them.
                MediaReqObj.m_nMulticastMID = Agent.m_nMulticastMID;
            }
            return Agent.Res_MediaClose(ResObj);
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Res_MediaControl(RequestObj ResObj)
        {
            if (ResObj.m_lstData.Count == 0)
            {
                return -1;
            }

            MediaAgent Agent;
            MediaCtrl MediaCtrlObj = (MediaCtrl)ResObj.m_lstData[0];

            // Unlike Req_MediaControl, this method matches the first ID against agent MIDs, not
            // against token media IDs.
            Agent = GetMediaAgent(MediaCtrlObj.m_lstMediaID[0]);

            if (Agent == null)
            {
                return -1;
            }

            // The agent's result is ignored. The method returns 0 whenever an agent is found.
            Agent.Res_MediaControl(ResObj);
            return 0;
        }


        /******************************************************************************/
        /******************************************************************************/
        public int Req_SendEmail(RequestObj ReqObj)
        {

            if (ReqObj.m_lstData.Count > 0)
            {
                // The first data item must be an Email. Its camera decides which stream the mail
                // waits on.
                Camera MediaCamera = ((Email)ReqObj.m_lstData[0]).m_Camera;
                if (MediaCamera != null)
                {
                    // The same source rule as a record open applies: the record source UID when it
                    // is non-zero, else the camera's own UID, always on the main stream.
                    MediaAgent MedAgent = GetMediaAgentWithVideoUID(MediaCamera.m_nRecordVideoSourceUID != 0 ? MediaCamera.m_nRecordVideoSourceUID : MediaCamera.m_nUID,
                        STREAM_TYPE.STREAM_MAIN);

                    if (MedAgent != null)
                    {
                        // The mail waits for the camera's next video frame (OnMedia).
                        lock (m_dicEmail)
                        {
                            // A second mail for an agent that already has one waiting is not
                            // stored. The method still returns 0 in that case.
                            if (m_dicEmail.ContainsKey(MedAgent.m_nAgentMID) == false)
                            {
                                m_dicEmail[MedAgent.m_nAgentMID] = ReqObj;
                            }
                        }
                        return 0;
                    }
                }
            }

            // No stream of the camera to wait for: the mail goes without a picture.
            return StrgSystemMan.GetInstance().OnResponse(ReqObj);
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Evt_DeviceConnect(EventObj EvtObj)
        {
            // Each camera in the event's list has its main-stream agents reopened by
            // ChangeMediaStatus. The result is not checked.
            ChangeMediaStatus(EvtObj.m_lstData, EVENT_TYPE.EVT_DEVICE_CONNECTED);
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Evt_DeviceDisConnect(EventObj EvtObj)
        {
            // Each camera in the event's list has its opened main-stream agents closed by
            // ChangeMediaStatus. Their tokens are kept.
            ChangeMediaStatus(EvtObj.m_lstData, EVENT_TYPE.EVT_DEVICE_DISCONNECTED);
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int Evt_MediaEvent(EventObj EvtObj)
        {
            // The event's m_nParam carries the agent MID. An unknown MID gives -1.
            MediaAgent Agent = GetMediaAgent((uint)EvtObj.m_nParam);
            if (Agent == null)
            {
                return -1;
            }

            if (EvtObj.m_nCommand == EVENT_TYPE.EVT_PROXY_CLOSED)
            {
                // A closed proxy on a main stream marks the agent as not opened and is forwarded
                // as a device disconnect. On other streams, the agent's tokens are dropped and the
                // event keeps its type.
                if (Agent.m_nStreamType == STREAM_TYPE.STREAM_MAIN)
                {
                    Agent.m_bMediaOpened = false;
                    EvtObj.m_nCommand = EVENT_TYPE.EVT_DEVICE_DISCONNECTED;
                }
                else
                {
                    Agent.DeleteAllMediaToken();
                }
            }

            return Agent.Evt_MediaEvent(EvtObj); ;
        }


        /******************************************************************************/
        /* VideoRecorderMan로 보내기*/
        /******************************************************************************/
        public void SendMediaProc() // VideoRecorderMan에 보내는 Proc            
        {
            MediaObj MedObj;
            uint nTimeTemp, nTickTemp;
            IManInputSink InputSink = null;
            
            // The flag is read once before the loop and again after each pass. Clearing it
            // therefore ends the thread after the frame currently in hand.
            if (m_bMediaThread)
            {
                do
                {
                    MedObj = null;
                    lock(m_lstMediaObj)
                    {
                        if (m_lstMediaObj.Count > 0)
                        {
                        
                            // The sink is looked up lazily under the queue lock and then kept for
                            // the life of the thread. While no sink is available, continue jumps
                            // to the loop test and the frame stays queued.
                            if (InputSink == null)
                            {
                                InputSink = StrgSystemMan.GetInstance().GetInputSink(MAN_TYPE.MAN_VIDEOREC);
                                if (InputSink == null)
                                {
                                    continue;
                                }
                            }

                            MedObj = m_lstMediaObj.Dequeue();
                        }
                    }

                    // An empty queue means a 1 ms sleep and another poll.
                    if (MedObj == null)
                    {
                        Thread.Sleep(1);
                        continue;
                    }

                    nTimeTemp = Win32API.GetTickCount();
                    // The sink is called outside the queue lock, so SendMedia can keep queuing
                    // frames while one is being delivered.
                    InputSink.OnMedia(MedObj);
                    // In C#'s default unchecked context, unsigned subtraction still gives the
                    // right span across a tick counter wraparound. For example, a start of
                    // 0xFFFFFFF0 and an end of 0x40 give 0x50, which is 80 ms.
                    nTickTemp = Win32API.GetTickCount() - nTimeTemp;
                    
                    if (nTickTemp > 100)
                    {
                        NVRUtil.OutputDebugString("##################### Rocord Delay 100 over : " + nTickTemp);
                    }
                }while (m_bMediaThread);
            }
        }

        /******************************************************************************/
        /******************************************************************************/
        public int SendMedia(MediaObj MedObj)
        {
            // This counter counts every call, while the enqueued counter rises only when a frame
            // is kept. Their difference is the number of frames dropped because the queue was
            // full.
            MediaCounter.nSendMediaCallCount++;
            lock (m_lstMediaObj)
            {
                // Once 640 frames are waiting, new frames are dropped instead of blocking the
                // caller.
                if (m_lstMediaObj.Count < 640)
                {
                    MediaCounter.nEnqueuedMediaCount++;
                    // The queue holds what MedObj.Copy() returns, not the caller's object.
                    m_lstMediaObj.Enqueue(MedObj.Copy());
                }
            }

            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public void SendMediaClientProc()
        {
        }

        /******************************************************************************/
        /******************************************************************************/
        public int SendMediaClient(MediaObj MedObj, IManInputSink InputSink)
        {
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public MediaAgent GetMediaAgent(uint nMediaAgentID)
        {
            MediaAgent Agent = null;

            // A linear scan under the list lock. Returns null when no agent has that MID.
            lock (m_lstMediaAgent)
            foreach (MediaAgent agent in m_lstMediaAgent)
            {
                if (agent.m_nAgentMID == nMediaAgentID)
                {
                    Agent = agent;
                    break;
                }
            }

            return Agent;
        }

        /******************************************************************************/
        /******************************************************************************/
        public MediaAgent GetMediaAgentWithMediaID(uint nMediaID)
        {
            MediaAgent Agent = null;
            // The agents are copied first, so the list lock is released before any agent's own
            // lock is taken. This method never holds the two locks together.
            List<MediaAgent> lstTempMediaAgent = new List<MediaAgent>();

            lock (m_lstMediaAgent)
            foreach(MediaAgent agent in m_lstMediaAgent)
                lstTempMediaAgent.Add(agent); 
                
            foreach (MediaAgent agent in lstTempMediaAgent)
            {
                // Each agent's tokens are scanned under that agent's lock. The first agent in list
                // order with a token of this media ID is returned.
                agent.Lock();
                foreach (MediaToken Node in agent.m_lstToken)
                {
                    if (Node.m_nMediaID == nMediaID)
                    {
                        Agent = agent;
                        break;
                    }
                }
                agent.UnLock();

                if (Agent != null)
                {
                    break;
                }
            }
            return Agent;
        }

        /******************************************************************************/
        /******************************************************************************/
        public MediaAgent GetMediaAgentWithVideoUID(uint nVideoUID, STREAM_TYPE nType)
        {
            MediaAgent Agent = null;

            // Returns the first agent in list order that matches both the source UID and the
            // stream type, or null if none does.
            lock (m_lstMediaAgent)
            foreach (MediaAgent node in m_lstMediaAgent)
            {
                if (node.m_nVideoUID == nVideoUID
                    && node.m_nStreamType == nType)
                {
                    Agent = node;
                    break;
                }
            } //End of foreach(MediaAgent Agent in m_lstMediaAgent)
            return Agent;
        }

        /******************************************************************************/
        /******************************************************************************/
        public bool IsAlreadyOpenSameProfileAndVideo(MediaAgent MedAgent, int nProfileID)
        {
            // Returns true only when the agent is opened and at least one of its tokens has this
            // profile ID. An agent with no tokens returns false without entering the loop.
            if (0 < MedAgent.m_lstToken.Count)
            {
                int i = 0;
                do
                {
                    if (MedAgent.m_lstToken[i].m_nProfileID == nProfileID && MedAgent.m_bMediaOpened == true)
                    {
                        return true;
                    }
                    ++i;
                } while (i < MedAgent.m_lstToken.Count);
            }

            return false;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int DeleteMediaAgent(uint nMediaAgentID, bool bNotifyEvent)
        {
            MediaReq MediaReqObj;
            RequestObj ReqObj;

            MediaAgent Agent = null;

            // The agent is removed from the list before it is closed, so lookups on other threads
            // stop finding it while its tokens are shut down.
            lock (m_lstMediaAgent)
            {
                foreach (MediaAgent node in m_lstMediaAgent)
                {
                    if (node.m_nAgentMID == nMediaAgentID)
                    {
                        Agent = node;
                        break;
                    }
                }

                if (Agent != null)
                {
                    m_lstMediaAgent.Remove(Agent);
                }
            }

            // Returns -1 when no agent has that MID.
            if (Agent == null)
            {
                return -1;
            }

            // A stream that was never opened sends no close requests. Its tokens are only dropped
            // at the end.
            if (Agent.m_bMediaOpened == true)
            {
                // With bNotifyEvent set, the agent first receives an EVT_PROXY_CLOSED event.
                if (bNotifyEvent == true)
                {
                    Agent.Evt_MediaEvent(EVENT_TYPE.EVT_PROXY_CLOSED);
                }

                // Tokens are copied under the agent lock and closed after it is released, so the
                // agent lock is not held while the close requests run.
                List<MediaToken> TokenList = new List<MediaToken>();
                Agent.Lock();
                foreach (MediaToken Token in Agent.m_lstToken)
                {
                    TokenList.Add(Token);
                }
                Agent.UnLock();

                //Delete Media Token
                foreach (MediaToken Token in TokenList) // List에 있는것들 다 지운다. 
                {
                    // One close request per token is built from the agent's IDs and the token's
                    // media ID. It goes straight to the agent, not through this class's
                    // Req_MediaClose.
                    ReqObj = new RequestObj();
                    MediaReqObj = new MediaReq();
                    ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                    ReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                    MediaReqObj.m_nStreamType = Agent.m_nStreamType;
                    MediaReqObj.m_nAgentMID = Agent.m_nAgentMID ;
                    MediaReqObj.m_nMediaID = Token.m_nMediaID ;
                    MediaReqObj.m_nParentUID = Agent.m_nDeviceUID ;
                    MediaReqObj.m_nUID = Agent.m_nUID;
                    MediaReqObj.m_nVideoUID = Agent.m_nVideoUID;
                    ReqObj.m_lstData.Add(MediaReqObj);
                    Agent.Req_MediaClose(ReqObj);
                }
            }

            // Any remaining tokens are dropped whether or not the stream was opened.
            Agent.DeleteAllMediaToken();
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public int DeleteMediaAgentWithDeviceUID(uint nDeviceUID, bool bNotifyEvent)
        {
            MediaReq MediaReqObj;
            RequestObj ReqObj;

            MediaAgent Agent;
            // Matching agents are gathered first. Each one is then looked up again by MID and
            // removed under a fresh lock pass, because another thread may have removed it in
            // between.
            List<MediaAgent> lstMediaAgentWithDeviceUID = new List<MediaAgent>();

            lock (m_lstMediaAgent)
            {
                foreach (MediaAgent node in m_lstMediaAgent)
                {
                    if (node.m_nDeviceUID == nDeviceUID)
                    {
                        lstMediaAgentWithDeviceUID.Add(node);
                    }
                }
            }

            foreach (MediaAgent MedAgent in lstMediaAgentWithDeviceUID)
            {
                uint nAgentMID = MedAgent.m_nAgentMID;
                Agent = null;
                lock (m_lstMediaAgent)
                {
                    foreach (MediaAgent node in m_lstMediaAgent)
                    {
                        if (node.m_nAgentMID == nAgentMID)
                        {
                            Agent = node;
                            break;
                        }
                    }

                    if (Agent != null)
                    {
                        m_lstMediaAgent.Remove(Agent);
                    }
                }

                if (Agent == null)
                {
                    // An agent already removed elsewhere is skipped.
                    continue;
                }

                if (Agent.m_bMediaOpened == true)
                {
                    if (bNotifyEvent == true)
                    {
                        Agent.Evt_MediaEvent(EVENT_TYPE.EVT_PROXY_CLOSED);
                    }

                    List<MediaToken> TokenList = new List<MediaToken>();
                    Agent.Lock();
                    foreach (MediaToken Token in Agent.m_lstToken)
                    {
                        TokenList.Add(Token);
                    }
                    Agent.UnLock();

                    //Delete Media Token
                    foreach (MediaToken Token in TokenList)
                    {
                        ReqObj = new RequestObj();
                        MediaReqObj = new MediaReq();
                        ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                        ReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                        MediaReqObj.m_nStreamType = Agent.m_nStreamType;
                        MediaReqObj.m_nAgentMID = Agent.m_nAgentMID ;
                        MediaReqObj.m_nMediaID = Token.m_nMediaID ;
                        MediaReqObj.m_nParentUID = Agent.m_nDeviceUID ;
                        MediaReqObj.m_nUID = Agent.m_nUID;
                        MediaReqObj.m_nVideoUID = Agent.m_nVideoUID;
                        ReqObj.m_lstData.Add(MediaReqObj);
                        Agent.Req_MediaClose(ReqObj);
                    }
                }
                Agent.DeleteAllMediaToken();
            }

            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public void DeleteMediaAgentAll()
        {
            MediaAgent Agent;
            MediaReq MediaReqObj;
            RequestObj ReqObj;
            MediaAgent[] MediaAgentList;

            lock (m_lstMediaAgent)
            {
                // A snapshot to walk; each agent is taken off the list below as it is closed.
                MediaAgentList = new MediaAgent[m_lstMediaAgent.Count];
                m_lstMediaAgent.CopyTo(MediaAgentList);
            }

            for (int i = 0; i < MediaAgentList.Length; i++)
            {
                // Null slots and agents with MID 0 are passed over.
                if (MediaAgentList[i] == null)
                {
                    continue;
                }
                uint nAgentMID = MediaAgentList[i].m_nAgentMID;
                if (nAgentMID == 0)
                {
                    continue;
                }

                // Each agent is found again by MID under the lock, because another thread may have
                // deleted it since the snapshot was taken.
                Agent = null;
                lock (m_lstMediaAgent)
                {
                    foreach (MediaAgent node in m_lstMediaAgent)
                    {
                        if (node.m_nAgentMID == nAgentMID)
                        {
                            Agent = node;
                            break;
                        }
                    }

                    if (Agent != null)
                    {
                        m_lstMediaAgent.Remove(Agent);
                    }
                }

                if (Agent == null)
                {
                    continue;
                }

                // No EVT_PROXY_CLOSED event is sent here. The other delete methods send one when
                // bNotifyEvent is true.
                if (Agent.m_bMediaOpened == true)
                {
                    List<MediaToken> TokenList = new List<MediaToken>();
                    Agent.Lock();
                    foreach (MediaToken Token in Agent.m_lstToken)
                    {
                        TokenList.Add(Token);
                    }
                    Agent.UnLock();

                    //Delete Media Token
                    foreach (MediaToken Token in TokenList)
                    {
                        ReqObj = new RequestObj();
                        MediaReqObj = new MediaReq();
                        ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                        ReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                        MediaReqObj.m_nStreamType = Agent.m_nStreamType;
                        MediaReqObj.m_nAgentMID = Agent.m_nAgentMID ;
                        MediaReqObj.m_nMediaID = Token.m_nMediaID ;
                        MediaReqObj.m_nParentUID = Agent.m_nDeviceUID ;
                        MediaReqObj.m_nUID = Agent.m_nUID;
                        MediaReqObj.m_nVideoUID = Agent.m_nVideoUID;
                        ReqObj.m_lstData.Add(MediaReqObj);
                        Agent.Req_MediaClose(ReqObj);
                    }
                }

                Agent.DeleteAllMediaToken();
            }
        }

        /******************************************************************************/
        /******************************************************************************/
        public int DeleteMediaToken(uint nMediaID)
        {
            MediaAgent pAgent;

            // Finds the agent through its tokens. Returns -1 if no token has this media ID.
            pAgent = GetMediaAgentWithMediaID(nMediaID);
            if (pAgent == null)
            {
                return -1;
            }

            pAgent.DeleteMediaToken(nMediaID);
            return 0;
        }

        /******************************************************************************/
        /******************************************************************************/
        public void DeleteMediaTokenAll()
        {
            MediaAgent[] arrayAgent;

            lock (m_lstMediaAgent)
            {
                // Agents stay in the list, and only their tokens are dropped. Each
                // DeleteAllMediaToken call runs outside the list lock.
                arrayAgent = new MediaAgent[m_lstMediaAgent.Count];
                m_lstMediaAgent.CopyTo(arrayAgent);
            }

            for (int i = 0; i < arrayAgent.Length; i++)
            {
                arrayAgent[i].DeleteAllMediaToken();
            }
        }

        /******************************************************************************/
        /******************************************************************************/
        public uint GetNextMediaID()
        {
            // The list lock keeps the set of IDs in use fixed while a candidate is checked.
            lock (m_lstMediaAgent)
            {
                bool bRestart;
                do
                {
                    bRestart = false;
                    // The counter wraps at 16 bits and skips 0. After 65535 the next candidate is
                    // 0, which becomes 1, so IDs run from 1 to 65535.
                    uint nNewMediaID = ((m_nNextMediaID + 1) & 0xFFFF);
                    m_nNextMediaID = nNewMediaID;
                    if (m_nNextMediaID == 0)
                    {
                        m_nNextMediaID = 1;
                    }
                    foreach (MediaAgent Node in m_lstMediaAgent)
                    {
                        uint nTempMediaID;

                        nTempMediaID = m_nNextMediaID;
                        // A candidate is rejected when any agent uses it as agent MID or multicast
                        // MID, or any token holds it as media ID, and the counter then moves on.
                        // For example, with agents at MIDs 5 and 6 and m_nNextMediaID at 4, the
                        // call returns 7.
                        if (Node.m_nAgentMID == nTempMediaID
                            || Node.m_nMulticastMID == nTempMediaID
                            || Node.GetMediaToken(nTempMediaID) != null)
                        {
                            bRestart = true;
                            break;
                        }
                    }
                } while (bRestart);
            }//End of Lock
            return m_nNextMediaID;
        }

        /******************************************************************************/
        /******************************************************************************/
        // 스트리밍 스레드에서 돌아간다.
        public void ChangeLiveVideoSource(uint nOldUID, uint nNewUID, int nProfileID)
        {
            MediaAgent OldAgent, NewAgent;
            MediaReq MediaReqObj;

            List<MediaToken> TokenList = new List<MediaToken>();
            List<MediaToken> SendTokenList = new List<MediaToken>();

            
            // Only the old source's main-stream agent is searched. Without one, nothing happens.
            OldAgent = GetMediaAgentWithVideoUID(nOldUID, STREAM_TYPE.STREAM_MAIN);
            Unit OldMediaUnit = m_ObjCenter.GetUnitWithUID(nOldUID);

            if (OldAgent == null)
            {
                return;
            }

            // The old agent stays locked while its token list is edited.
            OldAgent.Lock();

            //아에 공백이면 UNLOCK하고 끝낸다.
            if (OldAgent.m_lstToken.Count == 0)
            {
                OldAgent.UnLock();
                return;
            }

            bool bAnotherConnection = false;
            bool bCloseLastToken = false;

            //끝에서 부터 검색
            for (int i = OldAgent.m_lstToken.Count - 1; i >= 0; --i)
            {
                // Walking backwards lets RemoveAt(i) drop a token without shifting tokens not yet
                // visited. Only streaming-manager tokens count. For example, tokens [A streaming
                // p1, B record, C streaming p2] with nProfileID 1: C marks another connection and
                // stays, B is skipped, A is moved, and the old list becomes [B, C].
                MediaToken Token = OldAgent.m_lstToken[i];

                if (Token.m_nReqMan != MAN_TYPE.MAN_STREAMING)
                {
                    continue;
                }

                //이전 Profile이 다른 토큰이 살아있다.
                if (Token.m_nProfileID != nProfileID)
                {
                    bAnotherConnection = true;
                }
                else
                {
                    // Same-profile tokens are the ones to move to the new source. TokenList also
                    // records other-profile streaming tokens.
                    SendTokenList.Add(Token);
                }
                TokenList.Add(Token);

                // When this is the agent's only token and no other-profile streaming token has
                // been seen, the token is not removed. It is closed below instead, and the loop
                // stops.
                if (OldAgent.m_lstToken.Count == 1 && bAnotherConnection == false)
                {
                    bCloseLastToken = true;
                    break;
                }

                if (Token.m_nProfileID == nProfileID)
                {

                    OldAgent.m_lstToken.RemoveAt(i);

                }
            }

            // The close request is built from the last recorded token. The agent lock is released
            // around Req_MediaClose, because that path takes agent locks through
            // GetMediaAgentWithMediaID. It is taken again only so the UnLock that follows stays
            // paired.
            if (bCloseLastToken)
            {
                RequestObj CloseReqObj = new RequestObj();
                MediaReq MediaReqObj2 = new MediaReq();

                MediaToken LastToken = TokenList[TokenList.Count - 1];
                MediaReqObj2.m_nParentUID = LastToken.m_nDeviceUID;
                MediaReqObj2.m_nUID = LastToken.m_nCameraUID;
                MediaReqObj2.m_nVideoUID = LastToken.m_nVideoUID;

                MediaReqObj2.m_nAgentMID = OldAgent.m_nAgentMID ;
                MediaReqObj2.m_nMediaID = LastToken.m_nMediaID ;
                MediaReqObj2.m_nStreamType = LastToken.m_nStreamType;
                MediaReqObj2.m_nPtclType = LastToken.m_nPtclType;
                MediaReqObj2.m_nProfileID = LastToken.m_nProfileID;

                CloseReqObj.m_nParam = (int)LastToken.m_nReqMan;
                CloseReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                CloseReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                CloseReqObj.m_lstData.Add(MediaReqObj2);

                OldAgent.UnLock();

                Req_MediaClose(CloseReqObj);

                OldAgent.Lock();
            }

            OldAgent.UnLock();


            // With no streaming token at the old source, there is nothing to move.
            if (TokenList.Count == 0)
            {
                return;
            }

            NewAgent = GetMediaAgentWithVideoUID(nNewUID, STREAM_TYPE.STREAM_MAIN);
            // If the new source has no opened main stream, the first moved token becomes an open
            // request for it, with the new source as video UID. That token is therefore not among
            // those appended below.
            if (NewAgent == null || NewAgent.m_bMediaOpened == false)
            {
                if (SendTokenList.Count > 0)
                {
                    RequestObj OpenReqObj = new RequestObj();
                    MediaReqObj = new MediaReq();

                    MediaToken Token = SendTokenList[0];
                    SendTokenList.RemoveAt(0);

                    MediaReqObj.m_nParentUID = Token.m_nDeviceUID;
                    MediaReqObj.m_nUID = Token.m_nCameraUID;
                    MediaReqObj.m_nVideoUID = nNewUID;

                    MediaReqObj.m_nMediaID = Token.m_nMediaID;
                    MediaReqObj.m_nStreamType = Token.m_nStreamType;
                    MediaReqObj.m_nPtclType = Token.m_nPtclType;
                    MediaReqObj.m_nProfileID = Token.m_nProfileID;

                    OpenReqObj.m_nParam = (int)Token.m_nReqMan;
                    OpenReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
                    OpenReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                    OpenReqObj.m_lstData.Add(MediaReqObj);

                    // Without an agent, one is created with a fresh ID. An existing but unopened
                    // agent keeps its object and gets a fresh MID.
                    if (NewAgent == null)
                    {
                        NewAgent = CreateMediaAgent(MediaReqObj, GetNextMediaID());
                    }
                    else
                    {
                        NewAgent.m_nAgentMID = GetNextMediaID();
                    }

                    MediaReqObj.m_nAgentMID = NewAgent.m_nAgentMID ;
                    NewAgent.Req_MediaOpen(OpenReqObj);
                }
            }

            // NewAgent is never null here: when it was null and tokens remained, one was created
            // above. The tokens move with only their video UID changed, and their media IDs carry
            // over.
            if (SendTokenList.Count > 0)
            {
                NewAgent.Lock();
                foreach (MediaToken Token in SendTokenList)
                {
                    Token.m_nVideoUID = nNewUID;
                    NewAgent.m_lstToken.Add(Token);
                }
                NewAgent.UnLock();
            }
        }


        /******************************************************************************/
        /******************************************************************************/
        // 스트리밍 스레드에서 돌아간다.
        public void ChangeRecordVideoSource(uint nOldUID, uint nNewUID)
        {
            MediaAgent OldAgent, NewAgent;
            MediaReq MediaReqObj;


            List<MediaToken> SendTokneList = new List<MediaToken>();
            // Works like ChangeLiveVideoSource, but moves every record-manager token, with no
            // profile filter.
            OldAgent = GetMediaAgentWithVideoUID(nOldUID, STREAM_TYPE.STREAM_MAIN);
            Unit OldMediaUnit = m_ObjCenter.GetUnitWithUID(nOldUID);

            if (OldAgent == null)
            {
                return;
            }

            OldAgent.Lock();

            //아에 공백이면 UNLOCK하고 끝낸다.
            if (OldAgent.m_lstToken.Count == 0)
            {
                OldAgent.UnLock();
                return;
            }

            bool bCloseLastToken = false;

            // Walking backwards lets RemoveAt work safely. For example, with tokens [S streaming,
            // R1, R2], R2 and R1 are moved and removed, leaving [S]. With [R1] alone, R1 is kept
            // and closed instead.
            for (int i = OldAgent.m_lstToken.Count - 1; i >= 0; --i)
            {
                MediaToken Token = OldAgent.m_lstToken[i];


                if (Token.m_nReqMan != MAN_TYPE.MAN_VIDEOREC)
                {
                    continue;
                }

                SendTokneList.Add(Token);

                // 하나라도 있는면 그냥 빠져 나간다.
                if (OldAgent.m_lstToken.Count == 1)
                {
                    bCloseLastToken = true;
                    break;
                }

                OldAgent.m_lstToken.RemoveAt(i);

            }

            // The close is sent without the agent lock held. It uses the last recorded token,
            // which is the one still in the old list.
            if (bCloseLastToken)
            {
                RequestObj CloseReqObj = new RequestObj();
                MediaReqObj = new MediaReq();

                MediaToken LastToken = SendTokneList[SendTokneList.Count - 1];
                MediaReqObj.m_nParentUID = LastToken.m_nDeviceUID;
                MediaReqObj.m_nUID = LastToken.m_nCameraUID;
                MediaReqObj.m_nVideoUID = LastToken.m_nVideoUID;
                
                MediaReqObj.m_nAgentMID = OldAgent.m_nAgentMID ;
                MediaReqObj.m_nMediaID = LastToken.m_nMediaID ;
                MediaReqObj.m_nStreamType = LastToken.m_nStreamType;
                MediaReqObj.m_nPtclType = LastToken.m_nPtclType;

                CloseReqObj.m_nParam = (int)LastToken.m_nReqMan;
                CloseReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                CloseReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                CloseReqObj.m_lstData.Add(MediaReqObj);
                
                OldAgent.UnLock();

                Req_MediaClose(CloseReqObj);

                OldAgent.Lock();
            }

            OldAgent.UnLock();


            if (SendTokneList.Count == 0)
            {
                return;
            }

            NewAgent = GetMediaAgentWithVideoUID(nNewUID, STREAM_TYPE.STREAM_MAIN);
            // When the new stream is not open, the first token always becomes the open request,
            // since SendTokneList is known to be non-empty here.
            if (NewAgent == null || NewAgent.m_bMediaOpened == false)
            {
                RequestObj OpenReqObj = new RequestObj();
                MediaReqObj = new MediaReq();

                MediaToken Token = SendTokneList[0];
                SendTokneList.RemoveAt(0);

                MediaReqObj.m_nParentUID = Token.m_nDeviceUID;
                MediaReqObj.m_nUID = Token.m_nCameraUID;
                MediaReqObj.m_nVideoUID = nNewUID;

                MediaReqObj.m_nMediaID = Token.m_nMediaID ;
                MediaReqObj.m_nStreamType = Token.m_nStreamType;
                MediaReqObj.m_nPtclType = Token.m_nPtclType;

                OpenReqObj.m_nParam = (int)Token.m_nReqMan;
                OpenReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
                OpenReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                OpenReqObj.m_lstData.Add(MediaReqObj);

                if (NewAgent == null)
                {
                    NewAgent = CreateMediaAgent(MediaReqObj, GetNextMediaID());
                }
                else
                {
                    NewAgent.m_nAgentMID = GetNextMediaID();
                }

                MediaReqObj.m_nAgentMID = NewAgent.m_nAgentMID ;
                NewAgent.Req_MediaOpen(OpenReqObj);
            }

            // NewAgent is set on every path that reaches this point. When it was already opened,
            // every token, the first included, is appended.
            NewAgent.Lock();

            foreach (MediaToken Token in SendTokneList)
            {
                Token.m_nVideoUID = nNewUID;
                NewAgent.m_lstToken.Add(Token);
            }

            NewAgent.UnLock();
        }
        /******************************************************************************/
        /******************************************************************************/
        public void ChangeCovert(uint nUID, bool bCovert)
        {
            // Every agent whose m_nUID matches is updated, not just the first one found.
            lock (m_lstMediaAgent)
                foreach (MediaAgent Node in m_lstMediaAgent)
                {
                    if (Node.m_nUID == nUID)
                    {
                        Node.m_bCovert = bCovert;
                    }
                }
        }

        /******************************************************************************/
        /******************************************************************************/
        public int ChangeMediaStatus(List<BaseObj> lstUnit, EVENT_TYPE nEvtType)
        {
            // The foreach casts each element to Unit, so the list must hold only Units. Non-camera
            // units are then skipped.
            foreach (Unit Node in lstUnit)
            {
                // 우선 카메라만으로.
                if (Node.GetType() != typeof(Camera))
                {
                    continue;
                }

                uint nLiveVideoUID, nRecordVideoUID, nLiveVideoUID2;
                // Collects the camera's distinct main-stream source UIDs: live, second live and
                // record. Each falls back to the camera's own UID when its source is
                // VIDEO_SOURCE_NONE. For example, camera 5 with only a second live source 9 gives
                // [5, 9], because the record source resolves to 5 again.
                List<uint> MediaUIDList = new List<uint>();

                if (((Camera)Node).m_LiveVideoSource != VIDEO_SOURCE.VIDEO_SOURCE_NONE)
                {
                    nLiveVideoUID = ((Camera)Node).m_nLiveVideoSourceUID;
                }
                else
                {
                    nLiveVideoUID = Node.m_nUID;
                }
                MediaUIDList.Add(nLiveVideoUID);

                if (((Camera)Node).m_LiveVideoSource2 != VIDEO_SOURCE.VIDEO_SOURCE_NONE)
                {
                    nLiveVideoUID2 = ((Camera)Node).m_nLiveVideoSource2UID;
                }
                else
                {
                    nLiveVideoUID2 = Node.m_nUID;
                }

                if (MediaUIDList.Contains(nLiveVideoUID2) == false)
                {
                    uint nLiveVideoUID3;
                    if (((Camera)Node).m_LiveVideoSource2 != VIDEO_SOURCE.VIDEO_SOURCE_NONE)
                    {
                        nLiveVideoUID3 = ((Camera)Node).m_nLiveVideoSource2UID;
                    }
                    else
                    {
                        nLiveVideoUID3 = Node.m_nUID;
                    }

                    MediaUIDList.Add(nLiveVideoUID3);
                }

                if (((Camera)Node).m_RecordVideoSource != VIDEO_SOURCE.VIDEO_SOURCE_NONE)
                {
                    nRecordVideoUID = ((Camera)Node).m_nRecordVideoSourceUID;
                }
                else
                {
                    nRecordVideoUID = Node.m_nUID;
                }

                if (MediaUIDList.Contains(nRecordVideoUID) == false)
                {
                    uint nRecordVideoUID3;
                    if (((Camera)Node).m_RecordVideoSource != VIDEO_SOURCE.VIDEO_SOURCE_NONE)
                    {
                        nRecordVideoUID3 = ((Camera)Node).m_nRecordVideoSourceUID;
                    }
                    else
                    {
                        nRecordVideoUID3 = Node.m_nUID;
                    }

                    MediaUIDList.Add(nRecordVideoUID3);
                }

                foreach (uint MediaUID in MediaUIDList)
                {
                    MediaAgent pAgent;
                    // A source without a main-stream agent is skipped.
                    pAgent = GetMediaAgentWithVideoUID(MediaUID, STREAM_TYPE.STREAM_MAIN);
                    if (pAgent != null)
                    {
                        RequestObj ReqObj = new RequestObj();
                        MediaReq MediaReqObj = new MediaReq();
                        MediaReqObj.m_nParentUID = pAgent.m_nDeviceUID;
                        MediaReqObj.m_nUID = pAgent.m_nUID;
                        MediaReqObj.m_nVideoUID = pAgent.m_nVideoUID;
                        MediaReqObj.m_nAgentMID = pAgent.m_nAgentMID ;
                        MediaReqObj.m_nStreamType = pAgent.m_nStreamType;

                        if (nEvtType == EVENT_TYPE.EVT_DEVICE_CONNECTED)
                        {
                            // On connect, only agents that still hold tokens are reopened. The
                            // agent is marked opened and its last-media tick is reset before the
                            // device manager receives the open.
                            if (pAgent.m_lstToken.Count > 0)
                            {
                                ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
                                ReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                                ReqObj.m_lstData.Add(MediaReqObj);
                                pAgent.m_bMediaOpened = true;
                                pAgent.m_tLastMediaReceived = Win32API.GetTickCount();
                                StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
                            }
                        }
                        else if (nEvtType == EVENT_TYPE.EVT_DEVICE_DISCONNECTED && pAgent.m_bMediaOpened == true)
                        {
                            // On disconnect, only opened agents get a close, and they are marked
                            // closed first. Their tokens are kept, so a later connect event can
                            // reopen the stream.
                            ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_CLOSE;
                            ReqObj.m_nSeqID = StrgSystemMan.GetInstance().GetNextSeqID();
                            ReqObj.m_lstData.Add(MediaReqObj);
                            pAgent.m_bMediaOpened = false;
                            StrgSystemMan.GetInstance().RequestEx(ReqObj, MAN_TYPE.MAN_DEVICE);
                        }
                    }
                } //End of foreach (uint MediaUID in MediaUIDList)
            } //End of foreach (Unit pNode in lstUnit)

            return 0;
        }


        /******************************************************************************/
        /******************************************************************************/
        // Dispose(bool) is called by the public Dispose method.
        // Dispose(bool) method is protected.
        protected virtual void Dispose(bool b)
        {
            // Only the disposing path releases anything. Dispose(false) leaves the thread, timer
            // and agents as they are.
            if (b)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
           Dispose(true);
           GC.SuppressFinalize(this);
         }
    }
}
