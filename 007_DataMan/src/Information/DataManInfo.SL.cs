using System;

namespace DataMan.Information
{
    public static class DataManInfo
    {
        public static DateTime RetrieveLinkerTimestamp()
        {
            return default(DateTime);
        }

        public static ushort com_majorversion = 27;
        public static ushort com_minorversion = 1;
        
#if DEBUG
        public static bool IsWriteLog = true;
#else
        public static bool IsWriteLog = false;
#endif
    }
}
