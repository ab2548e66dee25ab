using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;
using CommonLib.Units;
using NiwLib.NiwInfo;

namespace DllRecordMan
{
    /// <summary>
    /// The recording manager of the storage service. Cameras the system manager adds are
    /// recorded while they are activated (scheduled recording) or while a manual record request
    /// holds them; their frames arrive from MediaProvider and are written, one file per camera and
    /// start time, under the storage's record folder.
    /// </summary>
    public partial class RecordMan : BaseMan
    {
        private static RecordMan m_Instance = new RecordMan();

        private readonly Dictionary<uint, Camera> m_dicCamera = new Dictionary<uint, Camera>();
        private readonly Dictionary<uint, uint> m_dicMediaCamera = new Dictionary<uint, uint>();
        private readonly Dictionary<uint, RecordFile> m_dicFile = new Dictionary<uint, RecordFile>();
        private readonly HashSet<uint> m_setManual = new HashSet<uint>();

        private RecordMan()
        {
            m_nManType = MAN_TYPE.REC_MAN;
            m_lstInput.Add(new RecordManInput(this, MAN_TYPE.STRG_SYSTEM));
        }

        public static RecordMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
        }

        /// <summary>
        /// The folder recordings go to: the "RecordPath" setting of the Common section, otherwise
        /// Record/ under the install root.
        /// </summary>
        public static string RecordPath
        {
            get
            {
                string strPath = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "RecordPath");
                return strPath != "" ? strPath : Path.Combine(NiwInfoManager.Path, "Record");
            }
        }

        public override int StartService()
        {
            NVRUtil.OutputDebugString("5-[Start Service] RecordMan");
            m_nStatus = SERVICE_STATUS.START;
            return 0;
        }

        public override int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSE;
            return 0;
        }

        public override int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.START;
            return 0;
        }

        public override int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOP;
            StopPlaybackAll();
            lock (m_dicFile)
            {
                foreach (RecordFile File in m_dicFile.Values)
                    File.Close();
                m_dicFile.Clear();
            }
            lock (m_dicCamera)
            {
                m_dicCamera.Clear();
                m_dicMediaCamera.Clear();
                m_setManual.Clear();
            }
            return 0;
        }

        public override int AcceptInput(IManInput Input)
        {
            RecordManInputSink Sink = new RecordManInputSink(this, Input.ManType);
            m_lstInputSink.Add(Sink);
            Sink.AcceptInput(Input);
            return 0;
        }

        /// <summary>
        /// Requests of the system manager: added (or activated) cameras, manual record, searches, playback, backup,
        /// service stop.
        /// </summary>
        public override int Request(RequestObj ReqObj)
        {
            switch (ReqObj.m_nCommand)
            {
                case REQ_TYPE.REQ_ADD:
                case REQ_TYPE.REQ_SET:
                case REQ_TYPE.UPDATE_OBJECT:    // the master's camera activation (Req2_CameraActivate)
                    foreach (BaseObj Obj in ReqObj.m_lstData)
                    {
                        Camera Cam = Obj as Camera;
                        if (Cam != null)
                            AddCamera(Cam);
                    }
                    break;
                case REQ_TYPE.REQ_DEL:
                    foreach (BaseObj Obj in ReqObj.m_lstData)
                    {
                        Unit unit = Obj as Unit;
                        if (unit != null)
                            DeleteCamera(unit.m_nUID);
                    }
                    break;
                case REQ_TYPE.REQ_MANUAL_RECORD:
                case REQ_TYPE.C_REQ_TYPE_RECORD:
                    return Req_ManualRecord(ReqObj);
                case REQ_TYPE.SEARCH_CALENDAR:
                    return Req_SearchDay(ReqObj);
                case REQ_TYPE.SEARCH_TIMERECORD:
                    return Req_SearchTime(ReqObj);
                case REQ_TYPE.C_REQ_TYPE_OVERLAPTRACK_SEARCH:
                    return Req_OverlapTrackSearch(ReqObj);
                case REQ_TYPE.REQ_MEDIA_OPEN:
                    return Req_PlaybackOpen(ReqObj);
                case REQ_TYPE.REQ_MEDIA_CLOSE:
                    return Req_PlaybackClose(ReqObj);
                case REQ_TYPE.REQ_MEDIA_CONTROL:
                case REQ_TYPE.C_REQ_TYPE_MEDIA_CONTROL:
                    return Req_PlaybackControl(ReqObj);
                case REQ_TYPE.BACKUP_CALCULATE:
                case REQ_TYPE.BACKUP_MANUAL:
                case REQ_TYPE.BACKUP_CANCEL:
                    return Req_Backup(ReqObj);
                case REQ_TYPE.REQ_SERVICE_STOP:
                    StopService();
                    break;
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        /// <summary>
        /// Starts or stops the manual recording of the cameras in the request: a client's Record
        /// (m_isStartManual), or units with m_nParam 1 (start) or 0 (stop).
        /// </summary>
        int Req_ManualRecord(RequestObj ReqObj)
        {
            foreach (BaseObj Obj in ReqObj.m_lstData)
            {
                uint nUID;
                bool bStart;
                if (Obj is Record)
                {
                    nUID = ((Record)Obj).m_nUID;
                    bStart = ((Record)Obj).m_isStartManual;
                }
                else if (Obj is Unit)
                {
                    nUID = ((Unit)Obj).m_nUID;
                    bStart = ReqObj.m_nParam != 0;
                }
                else
                    continue;

                lock (m_dicCamera)
                {
                    if (bStart)
                        m_setManual.Add(nUID);
                    else
                        m_setManual.Remove(nUID);
                }
                if (bStart)
                    OpenMedia(nUID);
            }

            ReqObj.m_nResCode = RES_CODE.RES_OK;
            return OnResponseEx(ReqObj);
        }

        void AddCamera(Camera Cam)
        {
            lock (m_dicCamera)
                m_dicCamera[Cam.m_nUID] = Cam;
            if (Cam.m_bActivated != 0)
                OpenMedia(Cam.m_nUID);
        }

        void DeleteCamera(uint nUID)
        {
            lock (m_dicCamera)
            {
                m_dicCamera.Remove(nUID);
                m_setManual.Remove(nUID);
            }
            lock (m_dicFile)
            {
                RecordFile File;
                if (m_dicFile.TryGetValue(nUID, out File))
                {
                    File.Close();
                    m_dicFile.Remove(nUID);
                }
            }
        }

        /// <summary>
        /// MANUAL while a manual record holds the camera, CONTINUOUS while it is activated.
        /// </summary>
        RECORD_TYPE GetRecordType(uint nUID)
        {
            lock (m_dicCamera)
                return m_setManual.Contains(nUID) ? RECORD_TYPE.MANUAL : RECORD_TYPE.CONTINUOUS;
        }

        bool IsRecording(uint nUID)
        {
            lock (m_dicCamera)
            {
                Camera Cam;
                if (m_setManual.Contains(nUID))
                    return true;
                return m_dicCamera.TryGetValue(nUID, out Cam) && Cam.m_bActivated != 0;
            }
        }

        /// <summary>
        /// Asks the system manager for the camera's main stream; the media ID comes back in the
        /// answer (OnResponse).
        /// </summary>
        void OpenMedia(uint nCameraUID)
        {
            Camera Cam;
            lock (m_dicCamera)
            {
                if (!m_dicCamera.TryGetValue(nCameraUID, out Cam))
                    return;
                if (m_dicMediaCamera.ContainsValue(nCameraUID))
                    return;
            }

            MediaReq MedReq = new MediaReq();
            MedReq.m_nUID = Cam.m_nUID;
            MedReq.m_nParentUID = Cam.m_nParentPID;
            MedReq.m_nVideoUID = Cam.m_nUID;
            MedReq.m_nStreamType = STREAM_TYPE.STREAM_MAIN;
            MedReq.m_aOID = Cam.m_byteOID;

            RequestObj ReqObj = new RequestObj();
            ReqObj.m_nCommand = REQ_TYPE.REQ_MEDIA_OPEN;
            ReqObj.m_nSeqID = GetNextSeqID();
            ReqObj.m_lstData.Add(MedReq);
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());

            IManInput Input = GetInput(MAN_TYPE.STRG_SYSTEM);
            if (Input != null)
                Input.Request(ReqObj);
        }

        public override int OnResponse(RequestObj ResObj)
        {
            MAN_TYPE nManType = MAN_TYPE.NONE;
            uint nSeqID = 0;
            ResObj.PopRequestor(ref nManType, ref nSeqID);

            if (ResObj.m_nCommand == REQ_TYPE.REQ_MEDIA_OPEN && ResObj.m_nResCode == RES_CODE.RES_OK && ResObj.m_lstData.Count > 0)
            {
                MediaReq MedReq = (MediaReq)ResObj.m_lstData[0];
                lock (m_dicCamera)
                    m_dicMediaCamera[MedReq.m_nMediaID] = MedReq.m_nUID;
            }
            return 0;
        }

        /// <summary>
        /// When a device connects, the streams of its recorded cameras are opened.
        /// </summary>
        public override int OnEvent(EventObj EvtObj)
        {
            RECORD_TYPE nEventType = GetEventRecordType(EvtObj.m_nCommand);
            if (nEventType != RECORD_TYPE.NONE && EvtObj.m_nUID != 0)
                AddEvent(EvtObj.m_nUID, nEventType, EvtObj.m_tEvent);

            if (EvtObj.m_nCommand == EVENT_TYPE.EVT_DEVICE_CONNECTED)
            {
                foreach (BaseObj Obj in EvtObj.m_lstData)
                {
                    Camera Cam = Obj as Camera;
                    if (Cam != null && IsRecording(Cam.m_nUID))
                        OpenMedia(Cam.m_nUID);
                }
            }
            return 0;
        }

        /// <summary>
        /// A frame of a recorded camera is appended to the camera's current file.
        /// </summary>
        public override int OnMedia(MediaObj MedObj)
        {
            uint nCameraUID;
            lock (m_dicCamera)
            {
                if (!m_dicMediaCamera.TryGetValue(MedObj.m_nMediaID, out nCameraUID))
                    return -1;
            }
            if (!IsRecording(nCameraUID))
                return 0;

            lock (m_dicFile)
            {
                RecordFile File;
                if (!m_dicFile.TryGetValue(nCameraUID, out File))
                {
                    File = new RecordFile(RecordPath, nCameraUID, MedObj.m_tTime);
                    m_dicFile[nCameraUID] = File;
                }
                File.Write(MedObj, GetRecordType(nCameraUID));
            }
            return 0;
        }

        /// <summary>
        /// The answer goes back to the last requestor on the request's stack.
        /// </summary>
        int OnResponseEx(RequestObj ResObj)
        {
            MAN_TYPE nManType = MAN_TYPE.NONE;
            uint nSeqID = 0;
            if (ResObj.PopRequestor(ref nManType, ref nSeqID) < 0)
                return -1;
            IManInputSink Sink = GetInputSink(nManType);
            return Sink != null ? Sink.OnResponse(ResObj) : -1;
        }
    }

    /// <summary>
    /// One recording file: &lt;record folder&gt;/&lt;camera UID&gt;/&lt;start yyyyMMdd_HHmmss&gt;.rec, a sequence of
    /// frames, each: time (UTC ticks, 8 bytes), media type, frame type, codec, record type
    /// (RECORD_TYPE) (4 bytes each), length (4 bytes), frame bytes.
    /// </summary>
    public class RecordFile
    {
        private readonly BinaryWriter m_Writer;
        public readonly string FileName;

        public RecordFile(string strRecordPath, uint nCameraUID, DateTime tStart)
        {
            string strDir = Path.Combine(strRecordPath, nCameraUID.ToString());
            Directory.CreateDirectory(strDir);
            FileName = Path.Combine(strDir, tStart.ToString("yyyyMMdd_HHmmss") + ".rec");
            m_Writer = new BinaryWriter(new FileStream(FileName, FileMode.Append, FileAccess.Write, FileShare.Read));
        }

        public const int HEADER_SIZE = 28;

        public void Write(MediaObj MedObj, RECORD_TYPE nRecType)
        {
            byte[] btData = MedObj.m_btData ?? new byte[0];
            m_Writer.Write(MedObj.m_tTime.Ticks);
            m_Writer.Write((int)MedObj.m_nMediaType);
            m_Writer.Write((int)MedObj.m_nFrameType);
            m_Writer.Write((int)MedObj.m_nCodecType);
            m_Writer.Write((int)nRecType);
            m_Writer.Write(btData.Length);
            m_Writer.Write(btData);
            m_Writer.Flush();
        }

        public void Close()
        {
            m_Writer.Close();
        }
    }

    /// <summary>
    /// RecordMan's input toward the system manager: answers, events and media come back to
    /// RecordMan.
    /// </summary>
    class RecordManInput : IManInput
    {
        public RecordManInput(BaseMan BaseMan, MAN_TYPE nDestManType)
        {
            m_BaseMan = BaseMan;
            m_nManType = BaseMan.ManType;
            m_nDestManType = nDestManType;
        }

        public override int OnResponse(RequestObj ResObj) { return m_BaseMan.OnResponse(ResObj); }
        public override int OnEvent(EventObj EvtObj) { return m_BaseMan.OnEvent(EvtObj); }
        public override int OnMedia(MediaObj MedObj) { return m_BaseMan.OnMedia(MedObj); }
    }

    /// <summary>
    /// RecordMan's end of the system manager's input: its requests come to RecordMan.Request.
    /// </summary>
    class RecordManInputSink : IManInputSink
    {
        public RecordManInputSink(BaseMan BaseMan, MAN_TYPE nDestManType)
        {
            m_BaseMan = BaseMan;
            m_nManType = BaseMan.ManType;
            m_nDestManType = nDestManType;
        }

        public override int Request(RequestObj ReqObj) { return m_BaseMan.Request(ReqObj); }
    }
}
