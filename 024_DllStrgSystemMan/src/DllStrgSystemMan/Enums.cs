namespace DllStrgSystemMan
{
    /// <summary>Result of the system manager's own routines.</summary>
    enum NVR_ERR
    {
        NV_S_OK = 0,
        NV_E_FAIL = -1
    }

    /// <summary>Off/on flags of a unit (m_bActivated, m_bVideoOn ...).</summary>
    enum OFF
    {
        OFF = 0,
        ON = 1
    }

    /// <summary>DDNSInfo.m_nUseDDNS.</summary>
    enum DDNS_USE
    {
        DISABLE = 0,
        ENABLE = 1
    }

    /// <summary>
    /// Extra bit of Email.m_CameraEventType (beside CommonLib.Control.CAMERA_EVENT_TYPE's flags):
    /// the mail goes out without waiting for the camera's image.
    /// </summary>
    enum CAM_EVENT_TYPE
    {
        DISPLAYDATAMISSING = 0x1000
    }
}
