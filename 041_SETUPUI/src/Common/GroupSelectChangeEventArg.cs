using System;
using System.Windows.Threading;

namespace SETUP_UI.Common
{
    /// <summary>
    /// 그룹 선택 시 발생되는 이벤트
    /// </summary>
    public class GroupSelectChangeEventArg : EventArgs
    {
        /// <summary>
        /// 선택된 그룹의 Uid
        /// </summary>
        public uint GroupSelectUid { get; set; }
    } 
}
