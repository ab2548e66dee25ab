/*
 * Holds four long time values for an H.264 stream: a timestamp, local time and two GMT fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace WEB_CLIENT_CC.StreamSource
{
    public class H264TimeStamp
    {
        public long timestamp;
        public long localtime;
        public long gmttime;
        public long gmttime_low;
    }
}
