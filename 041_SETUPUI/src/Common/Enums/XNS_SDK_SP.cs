namespace SETUP_UI.Common.Enums
{
    /// <summary>
    /// Device type numbers with fixed explicit values. This copy has no ONVIF member, unlike the
    /// enum of the same name in HardwareSetup.Register.
    /// </summary>
    public enum XNS_SDK_SP
    {
        DEVICE_IPCAM = 5, 
        DEVICE_SSNP = 8, // IPX_DEVICE_MJPEG_IP  IPX_DEVICE_MJPEG_2IP
        DEVICE_IPCAM2 = 9 // ADD IPX DEVICE DVR DUAL
    }
}
