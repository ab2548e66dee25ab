using System;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;

namespace DllStrgRemoteMan
{
    /// <summary>
    /// The answers StrgRemoteMan routes: a response carries the command of its request.
    /// </summary>
    public static class RES_TYPE
    {
        public const REQ_TYPE RES_STORAGE_CONNECT = REQ_TYPE.REQ_STORAGE_CONNECT;
        public const REQ_TYPE RES_REGISTER_STORAGE = REQ_TYPE.REQ_REGISTER_STORAGE;
        public const REQ_TYPE RES_UPD_STORAGE = REQ_TYPE.REQ_UPD_STORAGE;
        public const REQ_TYPE RES_STORAGE_OBJECT = REQ_TYPE.CONNECT_DEVICE;
        public const REQ_TYPE RES_CONFIG_IMPORT = REQ_TYPE.REQ_CONFIG_IMPORT;
        public const REQ_TYPE REQ_SYSTEM_INIT = REQ_TYPE.REQ_SYSTEM_INIT;
        public const REQ_TYPE RES_RESTART_SERVICE = REQ_TYPE.REQ_RESTART_SERVICE;
        public const REQ_TYPE RES_SYSTEM_RESTART = REQ_TYPE.REQ_SYSTEM_RESTART;
    }

    /// <summary>
    /// Facility bits OR-ed onto a RES_CODE to tell which part failed.
    /// </summary>
    public static class FACILITY_CODE
    {
        public const RES_CODE FC_STORAGE = (RES_CODE)0x00040000;
    }

    public partial class StrgRemoteMan
    {
        /// <summary>
        /// A storage update from the master goes to the storage manager; a listed update (new
        /// network settings) stops the listener until the answer (Res_UpdateObject) rebuilds it.
        /// </summary>
        public int Req_UpdateObject(RequestObj ReqObj)
        {
            if (ReqObj.m_nSubCommand == SUB_REQ_TYPE.SUB_LISTED)
            {
                StorageServer storage = ReqObj.m_lstData.Count > 0 ? ReqObj.m_lstData[0] as StorageServer : null;
                if (storage != null && storage.m_NetworkInfo != null)
                    m_NetworkInfo = storage.m_NetworkInfo.Copy();
                m_SessCenter.StopListen();
            }
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());
            return RequestEx(ReqObj, MAN_TYPE.MAN_STORAGE);
        }

        /// <summary>
        /// Config import and system init stop the listener; their answers (Res_ConfigImport,
        /// Res_SystemInit) rebuild it.
        /// </summary>
        public int Req_ConfigImport(RequestObj ReqObj)
        {
            m_SessCenter.StopListen();
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());
            return RequestEx(ReqObj, MAN_TYPE.MAN_STORAGE);
        }

        public int Req_SystemInit(RequestObj ReqObj)
        {
            m_SessCenter.StopListen();
            ReqObj.PushRequestor(m_nManType, GetNextSeqID());
            return RequestEx(ReqObj, MAN_TYPE.MAN_STORAGE);
        }

        /// <summary>
        /// One second after start: unless a network event or update has already built the
        /// listener, it is built on the default remote port; then listening starts.
        /// </summary>
        public void OnTimer(object state)
        {
            if (m_nStatus != SERVICE_STATUS.RUNNING)
                return;

            if (m_NetworkInfo == null)
                m_SessCenter.AddAcceptor(new RemoteAcceptor(typeof(RemoteSession), NetServerLib.PROTOCOL_TYPE.TCP, nRemotePort));
            m_SessCenter.StartListen();
        }
    }
}
