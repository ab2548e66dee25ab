/*
 * Passes requests from another manager to a delegate. The constructor records SYS_MAN as this
 * side, the other manager's type and the delegate, and Request invokes the delegate.
 * MstrSysManager binds its own Request here for the client and LCD managers.
 */
using CommonLib;
using CommonLib.Units;
using CommonLib.IManager;

namespace DllMstrSysMan
{
    public class SysManInputSink : IManInputSink
    {
        #region MEMBER - VARIABLE
        private DeleRequest m_deleRequest;
        #endregion

        #region MEMBER - METHOD - PUBLIC - Ctor
        /// <param name="type">Manager 타입 enum MAN_TYPE</param>
        /// <param name="deleRequest">Detail 처리 로직이 구현된 함수에 대한 delegate</param>
        public SysManInputSink(MAN_TYPE type, DeleRequest deleRequest)
            : base()
        {
            m_nManType = MAN_TYPE.SYS_MAN;
            m_nDestManType = type;
            m_deleRequest = deleRequest;
        }
        #endregion

        #region MEMBER - METHOD - Override
        public override int Request(RequestObj reqObj)
        {
            return m_deleRequest.Invoke(reqObj);
        }
        #endregion
    }
}
