/*
 * Exposes one shared manager object that starts or stops the Windows Time service on request. The
 * static constructor builds the only instance. Building it also creates a SystemControl, whose
 * constructor writes the time-service registry settings. Input whose ManType is SYS is handed to a
 * sink holding a delegate back to Request. Request passes the request object on to SystemControl,
 * which does the actual start or stop.
 */
using System;
using CommonLib.Control;
using CommonLib;
using CommonLib.Utility;
using CommonLib.IManager;
using CommonLib.Parser.NVR;

namespace DllNTPServerMan
{
    public sealed class NTPServerManager : BaseMan
    {
        private static readonly NTPServerManager m_NTPServerManager;

        private NTPServerManInputSink m_ISysManSink = null;

        private static SystemControl m_sysCtrl;

        #region Constructor
        /// <summary>
        /// If the private constructor throws, the message is logged and m_NTPServerManager stays
        /// null, so GetInstance then returns null.
        /// </summary>
        static NTPServerManager()
        {
            try
            {
                m_NTPServerManager = new NTPServerManager();
                
            }
            catch (Exception e)
            {
                NVRUtil.OutputDebugString(String.Format("### DllNTPServerManager::NTPServerManager::NTPServerManager() [{0}] ###\n", e.Message));
            }

        }

        private NTPServerManager()
        {
            m_nManType = MAN_TYPE.NTPSERVER;
            // The delegate points at this instance's Request, so requests arriving through the
            // sink reach SystemControl.
            m_ISysManSink = new NTPServerManInputSink(new DeleRequest(Request));
            // m_sysCtrl is static but assigned per construction. Creating it writes the w32time
            // registry values as a side effect.
            m_sysCtrl = new SystemControl();
        }
        #endregion

        #region Public Method
        public static NTPServerManager GetInstance()
        {
            return NTPServerManager.m_NTPServerManager;
        }

        public override int StartService()
        {
            return (int)RET_TYPE.OK;
        }

        public override int StopService()
        {
            NVRUtil.OutputDebugString(string.Format("[Stop Service (NTPServerManager) - Start]"));

            NVRUtil.OutputDebugString(string.Format("[Stop Service (NTPServerManager) - End]"));

            return (int)RET_TYPE.OK;
        }

        public override int PauseService()
        {
            return (int)RET_TYPE.OK;
        }

        public override int ContinueService()
        {
            return (int)RET_TYPE.OK;
        }

        public override int AcceptInput(IManInput input)
        {
            MAN_TYPE manType = input.ManType;
            // Only SYS input is accepted. Any other type returns FAIL before the sink is added to
            // m_lstInputSink.
            switch (manType)
            {
                case MAN_TYPE.SYS:
                    m_lstInputSink.Add(m_ISysManSink);
                    m_ISysManSink.AcceptInput(input);
                    break;
                default:
                    return (int)RET_TYPE.FAIL;
            }
            return (int)RET_TYPE.OK;
        }


        public override int Request(RequestObj reqObj)
        {
            // For every command shown, SystemControl.Request returns OK, so this value is always
            // OK. The start or stop outcome is carried in reqObj.m_nResCode instead.
            return (int)m_sysCtrl.Request(ref reqObj);
        }        
        #endregion

    }

    public class NTPServerManInputSink : IManInputSink
    {
        private DeleRequest m_deleRequest;

        public NTPServerManInputSink(DeleRequest deleRequest)
        {
            m_nManType = MAN_TYPE.NTPSERVER;
            m_deleRequest = deleRequest;
        }

        public override int Request(RequestObj ReqObj)
        {
            return m_deleRequest(ReqObj);
        }
    }

}
