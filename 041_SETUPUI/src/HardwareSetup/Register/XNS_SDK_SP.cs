namespace SETUP_UI.HardwareSetup.Register
{
    /// <summary>
    /// Includes DEVICE_ONVIF = 14, which the enum of the same name in SETUP_UI.Common.Enums does
    /// not have.
    /// </summary>
    internal enum XNS_SDK_SP
    {
        DEVICE_IPCAM = 5,// IPX_DEVICE_SLLVERLIGHT_DEVICE_TYPE IPX_DEVICE_TCPONLY_IPCAMERA
        DEVICE_SSNP = 8, // IPX_DEVICE_MJPEG_IP  IPX_DEVICE_MJPEG_2IP
        DEVICE_IPCAM2 = 9,// ADD IPX DEVICE DVR DUAL
        DEVICE_ONVIF = 14,
    }
}
