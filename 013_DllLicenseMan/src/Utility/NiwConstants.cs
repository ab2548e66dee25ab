using CommonLib;

namespace DllLicenseMan.Utility
{
    /// <summary>
    /// Events USBLicense raises to the system manager. They are cast to EVENT_TYPE, and the system
    /// manager takes the licence events as DEVICE_LICENSE_CHANGED (valid licence, m_nParam =
    /// channels) and DEVICE_LICENSE_EXPIRED (no valid licence).
    /// </summary>
    public static class NiwConstants
    {
        public enum GlobalEvent
        {
            eCHANGE_LICENSE_STATE = (int)EVENT_TYPE.DEVICE_LICENSE_CHANGED,
            eTAMPER_ERR = (int)EVENT_TYPE.DEVICE_LICENSE_EXPIRED,
        }
    }
}
