/*
 * Log entry holding a timestamp, the type as text and as a number, the user, a description, before
 * and after values, and a byte buffer.
 */
using System;


namespace SETUP_UI.Common.Structs
{
    public class LogItem
    {
        public DateTime log_datetime;
        public string log_type;
        public uint nLogType;
        public string user;
        public string description;
        /// <summary>
        /// Each new item gets its own 65-byte array.
        /// </summary>
        public byte[] what = new byte[65];
        public string before;
        public string after;
    }
}
