using System;
using System.Runtime.InteropServices;

namespace DataMan.EventArgs
{
    /// <summary>
    /// Seq, EventCode and ResponseCode are stored as given; this class does not check them against
    /// each other or against Command.
    /// </summary>
    [ComVisible(false)]
    public class DeviceEventArgs : System.EventArgs
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public UInt16 Seq { get; set; }
        /// <summary>
        /// 事件码
        /// </summary>
        public EventCode EventCode { get; set; }

        /// <summary>
        /// 响应码
        /// </summary>
        public ResponseCode ResponseCode { get; set; }

        public Description Description { get; set; }

        /// <summary>
        /// Timezone is stored with no unit conversion. Daylight beside it is only documented as 0
        /// or 1; nothing here enforces that.
        /// </summary>
        public Int32 Timezone { get; set; }
        /// <summary>
        /// 值 0 - 非夏令时 1 - 夏令时
        /// </summary>
        public Byte Daylight { get; set; }

        /// <summary>
        /// 数据
        /// </summary>        
        public Object Data { get; set; }
        public Byte Command { get; set; }
        public Byte SubCommand { get; set; }
    }
}
