using System;
namespace SETUP_UI.Common
{
    /// <summary>
    /// 사용자 지정 SelectedChildWindow 결과처리 이벤트 매개 변수
    /// </summary>
    public class SelectedChildWindowResultEventArg : EventArgs
    {
        /// <summary>
        /// 결과 (확인 : true, 취소 : false)
        /// </summary>
        public bool IsResult { get; set; }

        /// <summary>
        /// 결과 값
        /// </summary>
        public object ResultValue { get; set; }
    }
}
