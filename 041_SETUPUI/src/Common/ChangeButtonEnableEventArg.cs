using System;

namespace SETUP_UI.Common
{
    /// <summary>
    /// 버튼 활성, 비활성화 이벤트 매개변수
    /// </summary>
    public sealed class ChangeButtonEnableEventArg : EventArgs
    {
        /// <summary>
        /// 그룹/카메라 추가 가능 여부.
        /// </summary>
        public bool AddButtonStatus { get; set; }

        /// <summary>
        /// 삭제 가능 여부.
        /// </summary>
        public bool RemoveButtonStatus { get; set; }
    }
}
