/*
 * Mirrors the C library struct tm as nine Int32 fields, seconds through the daylight-saving flag;
 * sequential layout keeps their declared order when marshalled to native code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WEB_CLIENT_CC.GTileContainer;
using System.Runtime.InteropServices;

namespace WEB_CLIENT_CC.Common
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct TM
    {
        public Int32 tm_sec;
        public Int32 tm_min;
        public Int32 tm_hour;
        public Int32 tm_mday;
        public Int32 tm_mon;
        public Int32 tm_year;
        public Int32 tm_wday;
        public Int32 tm_yday;
        public Int32 tm_isdst;
    };
}
