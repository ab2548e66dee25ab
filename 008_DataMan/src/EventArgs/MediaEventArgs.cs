/*
 * Carries a received media stream object to event handlers, with the timezone offset and a
 * daylight-saving flag that is 0 or 1.
 */
using System;
using System.Runtime.InteropServices;

namespace DataMan.EventArgs
{
    [ComVisible(false)]
    public class MediaEventArgs : System.EventArgs
    {
        public Int32 Timezone { get; set; }
        /// <summary>
        /// 值为0：非夏令时；值为1：夏令时
        /// </summary>
        public Byte Daylight { get; set; }

        /// <summary>
        /// 接收到的流
        /// </summary>        
        public Object MediaStream { get; set; }
    }
}
