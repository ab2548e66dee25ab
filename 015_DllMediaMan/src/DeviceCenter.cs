using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;

namespace DllMediaMan
{
    /// <summary>
    /// The connected devices (one DeviceSession and one camera-SDK connection each): connects and
    /// disconnects them, opens and closes their camera streams and queues every frame of an open
    /// stream to MediaCenter; device events go out as EventObj of the camera.
    /// </summary>
    class DeviceCenter
    {
        /// <summary>
        /// The one instance, created with the class; GetInstance always returns this same object.
        /// </summary>
        private static DeviceCenter m_Instance = new DeviceCenter();

        private readonly List<DeviceSession> m_lstDevice = new List<DeviceSession>();
        private readonly Dictionary<uint, XnsClient> m_dicClient = new Dictionary<uint, XnsClient>();
        // (device UID, channel) → media IDs of the sessions open on that channel.
        private readonly Dictionary<ulong, List<uint>> m_dicChannel = new Dictionary<ulong, List<uint>>();
        /// <summary>
        /// Starts at 0, so the first ID handed out is 1. Past int.MaxValue, Interlocked.Increment
        /// wraps to int.MinValue, which casts to 2147483648, so the uint sequence simply continues.
        /// </summary>
        private int m_nSeqID;

        public static DeviceCenter GetInstance()
        {
            return m_Instance;
        }

        public uint GetNextSeqID()
        {
            return (uint)Interlocked.Increment(ref m_nSeqID);
        }

        /// <summary>
        /// 0 when both OIDs are present and their 10 bytes are equal.
        /// </summary>
        public static int CompareOID(byte[] btOID1, byte[] btOID2)
        {
            // Only the first 10 bytes count. A null or short OID on either side gives -1, so two
            // null OIDs never compare equal.
            if (btOID1 == null || btOID2 == null || btOID1.Length < 10 || btOID2.Length < 10)
                return -1;
            for (int i = 0; i < 10; i++)
            {
                if (btOID1[i] != btOID2[i])
                    return btOID1[i] < btOID2[i] ? -1 : 1;
            }
            return 0;
        }

        public Unit GetUnitWithUID(uint nUID)
        {
            // Every lookup of m_lstDevice takes this lock. The first session that knows the UID
            // wins.
            lock (m_lstDevice)
            {
                foreach (DeviceSession Session in m_lstDevice)
                {
                    Unit unit = Session.GetObject(nUID);
                    if (unit != null)
                        return unit;
                }
            }
            return null;
        }

        DeviceSession GetSession(uint nDeviceUID)
        {
            lock (m_lstDevice)
            {
                foreach (DeviceSession Session in m_lstDevice)
                {
                    if (Session.m_nUID == nDeviceUID)
                        return Session;
                }
            }
            return null;
        }

        static uint GetChannel(Unit unit)
        {
            Camera Cam = unit as Camera;
            // The channel is byte 8 of the camera's OID. A unit that is not a camera, or an OID of
            // 8 bytes or fewer, gives 0, the same as a camera whose byte 8 is 0.
            return (Cam != null && Cam.m_byteOID != null && Cam.m_byteOID.Length > 8) ? Cam.m_byteOID[8] : 0u;
        }

        static ulong ChannelKey(uint nDeviceUID, uint nChannel)
        {
            // Device UID in the high 32 bits, channel in the low 32. Example: device 5, channel 2
            // gives 0x0000000500000002, so equal channels on different devices never share a key.
            return ((ulong)nDeviceUID << 32) | nChannel;
        }

        /// <summary>
        /// Commands with no handler here (a REQ_ADD of another sub-command, REQ_SERVICE_STOP,
        /// anything unknown) fall through and are answered RES_OK.
        /// </summary>
        public int Request(RequestObj ReqObj)
        {
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.REQ_DEV_REGIST:
                case REQ_TYPE.REQ_DEV_AUTO_REGIST:
                case REQ_TYPE.REQ_DEV_UPDATE:
                    return Req_DeviceConnect(ReqObj);
                case REQ_TYPE.REQ_ADD:
                    if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.Req_Subcmd_Device_Connect)
                        return Req_DeviceConnect(ReqObj);
                    break;
                case REQ_TYPE.REQ_DEV_REMOVE:
                case REQ_TYPE.REQ_DEL:
                    return Req_DeviceDisConnect(ReqObj);
                case REQ_TYPE.REQ_MEDIA_OPEN:
                    return Req_MediaOpen(ReqObj);
                case REQ_TYPE.REQ_MEDIA_CLOSE:
                    return Req_MediaClose(ReqObj);
                case REQ_TYPE.REQ_MEDIA_PTZ_CTL:
                case REQ_TYPE.CTL_MD_TALK:
                    return Req_CameraControl(ReqObj);
                case REQ_TYPE.REQ_SERVICE_STOP:
                    // Sessions go first. A frame still queued for a deleted session finds no
                    // session in MediaCenter and is dropped there.
                    MediaCenter.GetInstance().DeleteAllMediaSession();
                    DisconnectAll();
                    break;
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Each Device of the request (with its units that follow it) is connected through the
        /// camera SDK at its address and port; the answer says whether it connected and an event
        /// tells the others.
        /// </summary>
        int Req_DeviceConnect(RequestObj ReqObj)
        {
            // Starts as OK. A device that fails to connect turns it into NOT_FOUND_DEV_RES, and
            // the remaining devices are still tried.
            ReqObj.m_nResCode = RES_CODE.RES_OK;
            foreach (BaseObj Obj in ReqObj.m_lstData)
            {
                Device Dev = Obj as Device;
                if (Dev == null)
                    continue;

                // A registration or update for a device already known reuses its session; only a
                // new UID adds a session.
                DeviceSession Session = GetSession(Dev.m_nUID);
                if (Session == null)
                {
                    Session = new DeviceSession();
                    Session.m_nUID = Dev.m_nUID;
                    // At most 10 bytes are copied. A shorter OID leaves the rest of m_aOID
                    // untouched.
                    if (Dev.m_byteOID != null)
                        Buffer.BlockCopy(Dev.m_byteOID, 0, Session.m_aOID, 0, Math.Min(10, Dev.m_byteOID.Length));
                    lock (m_lstDevice)
                        m_lstDevice.Add(Session);
                }

                List<BaseObj> lstUnit = new List<BaseObj>();
                foreach (BaseObj Child in ReqObj.m_lstData)
                {
                    Unit unit = Child as Unit;
                    // A device's units are the device itself and every unit whose parent P-ID is
                    // its UID. The whole request is scanned again for each device.
                    if (unit != null && (unit == Dev || unit.m_nParentPID == Dev.m_nUID))
                    {
                        Session.AddObject(unit);
                        lstUnit.Add(unit);
                    }
                }

                // A device that fails stays in m_lstDevice, marked disconnected, so later lookups
                // still find its session.
                if (!Connect(Dev))
                {
                    Session.nStatus = (uint)UNIT_STATUS.DISCONNECTED;
                    ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                    continue;
                }

                Session.nStatus = (uint)UNIT_STATUS.CONNECTED;
                EventObj EvtObj = new EventObj();
                EvtObj.m_nCommand = EVENT_TYPE.EVT_DEVICE_CONNECTED;
                EvtObj.m_nUID = Dev.m_nUID;
                // The device and its units from this request are marked connected and sent in the
                // event.
                foreach (BaseObj unit in lstUnit)
                {
                    ((Unit)unit).m_nStatus = (int)UNIT_STATUS.CONNECTED;
                    EvtObj.m_lstData.Add(unit);
                }
                MediaMan.GetInstance().OnEventEx(EvtObj);
            }

            // Whatever command arrived (register, auto-register, update, add), the answer names
            // Device_Connect.
            ReqObj.m_nSubCommand = SUB_REQ_TYPE.Req_Subcmd_Device_Connect;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        bool Connect(Device Dev)
        {
            lock (m_dicClient)
            {
                // A device already in m_dicClient counts as connected. Its client is kept as it
                // is, with the address and port it was opened on.
                if (m_dicClient.ContainsKey(Dev.m_nUID))
                    return true;
            }

            XnsClient Client = new XnsClient();
            // The UID is copied to a local so the callbacks capture the number, not the Device
            // object.
            uint nDeviceUID = Dev.m_nUID;
            Client.OnVideo = (h, data) => OnVideo(nDeviceUID, h, data);
            Client.OnAudio = (h, data) => OnAudio(nDeviceUID, h, data);
            Client.OnEvent = e => OnDeviceEvent(nDeviceUID, e);
            // This client is passed along so OnDisconnected can tell the current client from one
            // already replaced or removed.
            Client.OnDisconnected = () => OnDisconnected(nDeviceUID, Client);
            if (!Client.Connect(Dev.m_strAddress, Dev.m_nDevicePort))
                return false;

            // The indexer replaces any client already stored under the UID.
            lock (m_dicClient)
                m_dicClient[Dev.m_nUID] = Client;
            return true;
        }

        int Req_DeviceDisConnect(RequestObj ReqObj)
        {
            foreach (BaseObj Obj in ReqObj.m_lstData)
            {
                Device Dev = Obj as Device;
                if (Dev == null)
                    continue;
                // The client goes first, then the session. The answer is RES_OK whether or not the
                // device was known.
                Disconnect(Dev.m_nUID);
                DeviceSession Session = GetSession(Dev.m_nUID);
                if (Session != null)
                {
                    lock (m_lstDevice)
                        m_lstDevice.Remove(Session);
                }
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        void Disconnect(uint nDeviceUID)
        {
            XnsClient Client;
            lock (m_dicClient)
            {
                // Removal happens under the lock, so a second Disconnect of the same UID returns
                // here and a client is disposed by this path only once.
                if (!m_dicClient.TryGetValue(nDeviceUID, out Client))
                    return;
                m_dicClient.Remove(nDeviceUID);
            }
            // Cleared before Dispose so a client removed on purpose raises no
            // EVT_DEVICE_DISCONNECTED.
            Client.OnDisconnected = null;
            Client.Dispose();
        }

        public void DisconnectAll()
        {
            // The keys are copied under the lock and disconnected one by one, because Disconnect
            // takes the same lock and the dictionary must not change while it is enumerated.
            uint[] arrUID;
            lock (m_dicClient)
            {
                arrUID = new uint[m_dicClient.Count];
                m_dicClient.Keys.CopyTo(arrUID, 0);
            }
            foreach (uint nUID in arrUID)
                Disconnect(nUID);
            lock (m_lstDevice)
                m_lstDevice.Clear();
            lock (m_dicChannel)
                m_dicChannel.Clear();
        }

        /// <summary>
        /// A PTZ move (PtzCtrl) or talk audio (MediaTalkCtrl) goes through the camera SDK to the
        /// camera's channel on its device.
        /// </summary>
        int Req_CameraControl(RequestObj ReqObj)
        {
            // Only the first data item is used. An empty list or a non-BaseCtrl item ends in
            // NOT_FOUND_DEV_RES.
            BaseCtrl Ctrl = ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0] as BaseCtrl : null;
            Unit Cam = Ctrl != null ? GetUnitWithUID(Ctrl.m_nUID) : null;
            XnsClient Client = null;
            if (Cam != null)
            {
                // Clients are keyed by device UID, which is the camera's parent P-ID.
                lock (m_dicClient)
                    m_dicClient.TryGetValue(Cam.m_nParentPID, out Client);
            }

            bool bSent = false;
            // Any other control, talk without frame data, or a missing client or camera is not
            // sent and answers NOT_FOUND_DEV_RES.
            if (Client != null && Ctrl is PtzCtrl)
                bSent = Client.Ptz(GetChannel(Cam), (int)((PtzCtrl)Ctrl).m_nAction, ((PtzCtrl)Ctrl).m_nParam);
            else if (Client != null && Ctrl is MediaTalkCtrl && ((MediaTalkCtrl)Ctrl).m_btFrameData != null)
                bSent = Client.SendTalkAudio(GetChannel(Cam), ((MediaTalkCtrl)Ctrl).m_btFrameData);

            ReqObj.m_nResCode = bSent ? RES_CODE.RES_OK : RES_CODE.NOT_FOUND_DEV_RES;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Opens the camera's stream (its channel on the device) as a MediaCenter session named
        /// by the agent media ID of the request.
        /// </summary>
        int Req_MediaOpen(RequestObj ReqObj)
        {
            // Precondition: the first data item is a MediaReq; anything else throws here.
            MediaReq MedReq = (MediaReq)ReqObj.m_lstData[0];
            Unit Cam = GetUnitWithUID(MedReq.m_nUID);
            XnsClient Client = null;
            if (Cam != null)
            {
                lock (m_dicClient)
                    m_dicClient.TryGetValue(Cam.m_nParentPID, out Client);
            }

            if (Client == null)
            {
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                return MediaMan.GetInstance().OnResponseEx(ReqObj);
            }

            // A missing or short OID in the request is taken from the camera. This assumes the
            // unit is a Camera.
            if (MedReq.m_aOID == null || MedReq.m_aOID.Length < 10)
                MedReq.m_aOID = ((Camera)Cam).m_byteOID;
            // The session exists before the channel opens, so the first frames already find it in
            // MediaCenter.
            MediaCenter.GetInstance().AddMediaSession(MedReq);

            uint nChannel = GetChannel(Cam);
            bool bFirst;
            lock (m_dicChannel)
            {
                List<uint> lstMID;
                ulong nKey = ChannelKey(Cam.m_nParentPID, nChannel);
                if (!m_dicChannel.TryGetValue(nKey, out lstMID))
                {
                    lstMID = new List<uint>();
                    m_dicChannel[nKey] = lstMID;
                }
                // Only the first media ID on a channel opens it on the device; later ones share
                // that stream. First is decided under the same lock as the add, so two opens
                // cannot both be first.
                bFirst = lstMID.Count == 0;
                // A repeated agent media ID is kept once, so a single close removes it.
                if (!lstMID.Contains(MedReq.m_nAgentMID))
                    lstMID.Add(MedReq.m_nAgentMID);
            }

            if (bFirst && !Client.OpenChannel(nChannel))
            {
                ReqObj.m_nResCode = RES_CODE.NOT_FOUND_DEV_RES;
                return MediaMan.GetInstance().OnResponseEx(ReqObj);
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Closes the agent's session; the camera channel is closed with its last session.
        /// </summary>
        public int Req_MediaClose(RequestObj ReqObj)
        {
            foreach (BaseObj Obj in ReqObj.m_lstData)
            {
                MediaReq MedReq = Obj as MediaReq;
                if (MedReq == null)
                    continue;

                // The session is deleted even when the camera is unknown; the channel is then left
                // as it is.
                MediaCenter.GetInstance().DeleteMediaSession(MedReq.m_nAgentMID);

                Unit Cam = GetUnitWithUID(MedReq.m_nUID);
                if (Cam == null)
                    continue;

                uint nChannel = GetChannel(Cam);
                bool bLast = false;
                lock (m_dicChannel)
                {
                    List<uint> lstMID;
                    if (m_dicChannel.TryGetValue(ChannelKey(Cam.m_nParentPID, nChannel), out lstMID))
                    {
                        lstMID.Remove(MedReq.m_nAgentMID);
                        // Also true when the list was already empty. The empty list stays in the
                        // map, so the next open finds Count 0 and opens the channel again.
                        bLast = lstMID.Count == 0;
                    }
                }

                XnsClient Client;
                lock (m_dicClient)
                    m_dicClient.TryGetValue(Cam.m_nParentPID, out Client);
                // The channel is closed only with its last media ID, and only while the device is
                // still connected.
                if (bLast && Client != null)
                    Client.CloseChannel(nChannel);
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return MediaMan.GetInstance().OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Returns a copy, so the SDK callbacks iterate without the lock while opens and closes
        /// change the list.
        /// </summary>
        uint[] GetMediaIDs(uint nDeviceUID, uint nChannel)
        {
            lock (m_dicChannel)
            {
                List<uint> lstMID;
                if (m_dicChannel.TryGetValue(ChannelKey(nDeviceUID, nChannel), out lstMID))
                    return lstMID.ToArray();
            }
            // No session on the channel: the frame is dropped.
            return new uint[0];
        }

        unsafe void OnVideo(uint nDeviceUID, xns_video_header2_tag Header, byte[] btData)
        {
            foreach (uint nMID in GetMediaIDs(nDeviceUID, Header.m_nChannel))
            {
                // One MediaHeader per session, each with its own native copy of the header. The
                // frame byte array is shared by all of them. The conversion in MediaCenter frees
                // the native copy.
                MediaHeader pMov = new MediaHeader();
                pMov.m_nMID = nMID;
                pMov.m_pVideo = (xns_video_header2_tag*)Marshal.AllocHGlobal(sizeof(xns_video_header2_tag));
                *pMov.m_pVideo = Header;
                pMov.m_btFrameData = btData;
                // Arrival time at this host, in UTC ticks.
                pMov.m_i64Time = DateTime.UtcNow.Ticks;
                Enqueue(pMov);
            }
        }

        unsafe void OnAudio(uint nDeviceUID, xns_audio_header2_tag Header, byte[] btData)
        {
            foreach (uint nMID in GetMediaIDs(nDeviceUID, Header.m_nChannel))
            {
                MediaHeader pMov = new MediaHeader();
                pMov.m_nMID = nMID;
                pMov.m_pAudio = (xns_audio_header2_tag*)Marshal.AllocHGlobal(sizeof(xns_audio_header2_tag));
                *pMov.m_pAudio = Header;
                pMov.m_btFrameData = btData;
                pMov.m_i64Time = DateTime.UtcNow.Ticks;
                Enqueue(pMov);
            }
        }

        static void Enqueue(MediaHeader pMov)
        {
            MediaCenter Center = MediaCenter.GetInstance();
            // MediaCenter's queue is guarded by locking the queue itself.
            lock (Center.m_lstMediaObj)
                Center.m_lstMediaObj.Enqueue(pMov);
        }

        /// <summary>
        /// A camera event as an EventObj of the camera on that channel (motion, video loss, alarm
        /// in, audio).
        /// </summary>
        void OnDeviceEvent(uint nDeviceUID, xns_event_tag Evt)
        {
            DeviceSession Session = GetSession(nDeviceUID);
            if (Session == null)
                return;

            Unit Cam = null;
            lock (Session.m_lstUnit)
            {
                foreach (Unit unit in Session.m_lstUnit)
                {
                    // The first camera of the device whose OID byte 8 equals the event's channel.
                    // Channel 0 also matches a camera with no OID.
                    if (unit is Camera && GetChannel(unit) == Evt.m_nChannel)
                    {
                        Cam = unit;
                        break;
                    }
                }
            }
            if (Cam == null)
                return;

            EventObj EvtObj = new EventObj();
            switch (Evt.m_nEventType)
            {
                case 1: EvtObj.m_nCommand = EVENT_TYPE.MOTION_DETECT; break;
                case 2: EvtObj.m_nCommand = EVENT_TYPE.VIDEO_LOSS; break;
                case 3: EvtObj.m_nCommand = EVENT_TYPE.ALARM_IN; break;
                case 4: EvtObj.m_nCommand = EVENT_TYPE.AUDIO_DETECT; break;
                // Unknown event types raise nothing.
                default: return;
            }
            EvtObj.m_nUID = Cam.m_nUID;
            // m_nRecTime is seconds since 1970-01-01 UTC; for example, 86400 gives 1970-01-02
            // 00:00 UTC.
            EvtObj.m_tEvent = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(Evt.m_nRecTime);
            MediaMan.GetInstance().OnEventEx(EvtObj);
        }

        void OnDisconnected(uint nDeviceUID, XnsClient Client)
        {
            lock (m_dicClient)
            {
                XnsClient Current;
                // A callback from a client that was replaced or removed is ignored. Only the
                // registered client raises the event, and it does so once.
                if (!m_dicClient.TryGetValue(nDeviceUID, out Current) || Current != Client)
                    return;
                m_dicClient.Remove(nDeviceUID);
            }

            // The session stays in the list; only its units are marked disconnected.
            DeviceSession Session = GetSession(nDeviceUID);
            if (Session == null)
                return;

            EventObj EvtObj = new EventObj();
            EvtObj.m_nCommand = EVENT_TYPE.EVT_DEVICE_DISCONNECTED;
            EvtObj.m_nUID = nDeviceUID;
            lock (Session.m_lstUnit)
            {
                foreach (Unit unit in Session.m_lstUnit)
                {
                    unit.m_nStatus = (int)UNIT_STATUS.DISCONNECTED;
                    EvtObj.m_lstData.Add(unit);
                }
            }
            MediaMan.GetInstance().OnEventEx(EvtObj);
        }
    }
}
