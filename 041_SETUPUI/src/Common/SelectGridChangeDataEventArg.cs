/*
 * Event data that pairs camera data text with a number.
 */
using System;

namespace SETUP_UI.Common
{
    public class SelectGridChangeDataEventArg : EventArgs
    {
        public string ChangeCameraDataInfo { get; set; }
        public int ChnageCameraDataNumber { get; set; }
    }
}
