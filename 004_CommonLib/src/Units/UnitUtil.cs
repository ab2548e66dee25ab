namespace CommonLib.Units
{
    /// <summary>
    /// Questions about a device's kind.
    /// </summary>
    public static class UnitUtil
    {
        /// <summary>
        /// The device is an IP camera (unit type IPCAM).
        /// </summary>
        public static bool IsIPCam(Device device)
        {
            return device.m_nType == UNIT_TYPE.IPCAM;
        }

        /// <summary>
        /// The device is an IP camera driven through the camera SDK, i.e. one that is not an ONVIF
        /// device.
        /// </summary>
        public static bool IsIPCam2(Device device)
        {
            return IsIPCam(device) && !IsONVIF(device);
        }

        /// <summary>
        /// The device is registered through ONVIF (model name "ONVIF", as the system manager names
        /// such devices).
        /// </summary>
        public static bool IsONVIF(Device device)
        {
            return device.m_strModelName == "ONVIF";
        }
    }
}
