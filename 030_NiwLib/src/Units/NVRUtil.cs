using NiwLib.Diagnostics;

namespace NiwLib.Units
{
    /// <summary>
    /// Debug output of the programs that use NiwLib without CommonLib's NVRUtil.
    /// </summary>
    public static class NVRUtil
    {
        public static void OutputDebugString(string strDebug)
        {
            NIWDebug.WriteLine(strDebug, "NULL", "NULL", Level._3);
        }
    }
}
