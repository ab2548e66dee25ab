/*
 * Singleton service manager for NTP client work: the static constructor builds the one instance,
 * which creates an input sink aimed at the system manager and a SystemControl holding that sink.
 * Requests coming in through the sink call this class's Request, which passes them to
 * SystemControl, and error replies go back out through the same sink. Start and stop only log or
 * return 0.
 */
using System;
using System.Net.Sockets;
using CommonLib.Control;
using CommonLib;
using CommonLib.DebugDefineInfo;
using CommonLib.IManager;
using CommonLib.Units;
using CommonLib.Message;

namespace DllNTPClientMan
{
    public sealed class NTPClientManager : BaseMan
    {
        private static readonly NTPClientManager m_NTPClientManager;
        private static SystemControl m_sysCtrl;
        private static NTPClientInputSink m_ISysManSink;

        static NTPClientManager()
        {
            try
            {
                NVRUtil.OutputDebugString("8-[Constructor] NTPClientManager");
                m_NTPClientManager = new NTPClientManager();
            }
            catch (Exception)
            {
            }
        }

        private NTPClientManager()
        {
            m_nManType = MAN_TYPE.MAN_NTPCLIENT;
            // The sink's delegate is this instance's Request, so a request arriving on the sink
            // ends in SystemControl.Request.
            m_ISysManSink = new NTPClientInputSink(MAN_TYPE.MAN_SYSTEM, this.Request);
            m_lstInputSink.Add(m_ISysManSink);
            m_sysCtrl = new SystemControl(m_ISysManSink);
        }

        public static NTPClientManager GetInstance()
        {
            return m_NTPClientManager;
        }
         
        public override int StartService()
        {
            NVRUtil.OutputDebugString("8-[Start Service] NTPClientMan");
            return 0;
        }

        public override int StopService()
        {
            return 0;
        }

        public override int AcceptInput(IManInput Input)
        {
            MAN_TYPE manType = Input.ManType;
            // Only input from the system manager is handed to the sink; any other source gets -1
            // and is ignored.
            if (manType == MAN_TYPE.MAN_SYSTEM)
            {
                m_lstInputSink.Add(m_ISysManSink);
                m_ISysManSink.AcceptInput(Input);
            }
            else
            {
                return -1;
            }
            return 0;
        }

        public override int ContinueService()
        {
            throw new NotImplementedException();
        }

        public override int PauseService()
        {
            throw new NotImplementedException();
        }

        public override int Request(RequestObj reqObj)
        {
                // SystemControl.Request returns nothing, so 0 here only means the request was
                // handed over; time-out and address errors come back later through the sink.
                m_sysCtrl.Request(reqObj);
            return 0;
        }
    }
}
