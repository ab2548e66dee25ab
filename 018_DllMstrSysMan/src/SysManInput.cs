using CommonLib;
using CommonLib.Units;
using CommonLib.IManager;

namespace DllMstrSysMan
{
    /// <summary>
    /// Input owned by SYS_MAN and targeting the given manager type; it hands responses and events
    /// to the delegates it was given.
    /// </summary>
    public class SysManInput : IManInput
    {
        #region MEMBER - VARIABLE
        private DeleOnResponse m_deleResponse;
        private DeleOnEvent m_deleEvent;
        #endregion

        #region MEMBER - METHOD - PUBLIC - Ctor
        /// <summary>
        /// No event delegate is set, so OnEvent on an instance built this way ignores
        /// the event.
        /// </summary>
        public SysManInput(MAN_TYPE type, DeleOnResponse deleResponse)
            : base()
        {
            m_nManType = MAN_TYPE.SYS_MAN;
            m_nDestManType = type;
            m_deleResponse = deleResponse;
        }
        /// <summary>
        /// IManInput에서 파생된 SysManInput의 새 instance를 초기화합니다.
        /// </summary>
        /// <param name="type">전송 대상 manager 타입</param>
        /// <param name="deleResponse">Response를 처리할 함수명, [dele IManImplOnResponeFunc] </param>
        public SysManInput(MAN_TYPE type, DeleOnResponse deleResponse, DeleOnEvent deleEvent)
            : base()
        {
            m_nManType = MAN_TYPE.SYS_MAN;
            m_nDestManType = type;
            m_deleResponse = deleResponse;
            m_deleEvent = deleEvent;
        }
        #endregion

        #region MEMBER - METHOD - Override
        /// <summary>
        /// Response에 대한 처리를 정의하는 함수
        /// </summary>
        /// <param name="resObj">RequestObj</param>
        /// <returns></returns>
        public override int OnResponse(RequestObj resObj)
        {
            return m_deleResponse.Invoke(resObj);
        }

        public override int OnEvent(EventObj eventObj)
        {
            // m_deleEvent is null unless the three-argument constructor was used.
            return m_deleEvent?.Invoke(eventObj) ?? 0;
        }
        #endregion
    }
}
