using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;

namespace DllMediaMan
{
    /// <summary>
    /// The device manager of the storage service: requests for devices and their media go to
    /// DeviceCenter; frames (MediaCenter), events and answers go back to the managers that gave
    /// it their input.
    /// </summary>
    public class MediaMan : BaseMan
    {
        private static MediaMan m_Instance = new MediaMan();

        private MediaMan()
        {
            m_nManType = MAN_TYPE.MEDIA_MAN;
        }

        public static MediaMan GetInstance()
        {
            return m_Instance;
        }

        public static void Release()
        {
            MediaCenter.Release();
        }

        public override int StartService()
        {
            NVRUtil.OutputDebugString("4-[Start Service] MediaMan");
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
            MediaCenter.GetInstance().DeleteAllMediaSession();
            DeviceCenter.GetInstance().DisconnectAll();
            return 0;
        }

        public override int AcceptInput(IManInput Input)
        {
            MediaManInputSink Sink = new MediaManInputSink(this, Input.ManType);
            m_lstInputSink.Add(Sink);
            Sink.AcceptInput(Input);
            return 0;
        }

        public override int Request(RequestObj ReqObj)
        {
            return DeviceCenter.GetInstance().Request(ReqObj);
        }

        /// <summary>
        /// The answer goes back to the last requestor on the request's stack.
        /// </summary>
        public int OnResponseEx(RequestObj ResObj)
        {
            MAN_TYPE nManType = MAN_TYPE.NONE;
            uint nSeqID = 0;
            if (ResObj.PopRequestor(ref nManType, ref nSeqID) < 0)
                return -1;

            IManInputSink Sink = GetInputSink(nManType);
            if (Sink == null)
                return -1;
            return Sink.OnResponse(ResObj);
        }

        public int OnEventEx(EventObj EvtObj)
        {
            foreach (IManInputSink Sink in m_lstInputSink.ToArray())
                Sink.OnEvent(EvtObj);
            return 0;
        }

        public int OnMediaEx(MediaObj MedObj)
        {
            foreach (IManInputSink Sink in m_lstInputSink.ToArray())
                Sink.OnMedia(MedObj);
            return 0;
        }
    }

    /// <summary>
    /// MediaMan's end of another manager's input: that manager's requests come to MediaMan.
    /// </summary>
    class MediaManInputSink : IManInputSink
    {
        public MediaManInputSink(BaseMan BaseMan, MAN_TYPE nDestManType)
        {
            m_BaseMan = BaseMan;
            m_nManType = BaseMan.ManType;
            m_nDestManType = nDestManType;
        }

        public override int Request(RequestObj ReqObj)
        {
            return m_BaseMan.Request(ReqObj);
        }
    }
}
