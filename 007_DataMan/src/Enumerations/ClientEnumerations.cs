namespace DataMan.Enumerations
{
    // The same wire values under the names other generations of this code gave them.

    /// <summary>Object types of the device/server classes and objects (values of VNPE_DEVICE_TYPE).</summary>
    public enum VNP_ObjectTypes
    {
        VNP_CAMERA = VNPE_DEVICE_TYPE.VNP_OTYPE_CAMERA,
        VNP_RECORDPLAN = VNPE_DEVICE_TYPE.VNP_OTYPE_CHANNEL
    }

    /// <summary>Object event kinds (VNP_BASE_UNIT.event_type), as VNPE_EVENT_TYPE.</summary>
    public enum VRTVEvent
    {
        EVENT_OBJECTREPORT = VNPE_EVENT_TYPE.EVENT_ADD_OBJECT,
        EVENT_OBJECTREMOVE = VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT,
        EVENT_OBJECTMODIFY = VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT
    }

    public enum EventType
    {
        DELETED_OBJECT = VNPE_EVENT_TYPE.EVENT_DELETE_OBJECT,
        MODIFIED_OBJECT = VNPE_EVENT_TYPE.EVENT_UPDATE_OBJECT
    }

    /// <summary>Status bit of a camera whose disk service the storage server manages.</summary>
    public enum VNP_DeviceStatus
    {
        HDD_SERVICE = 0x0008
    }

    public enum VNP_CMD_SUB
    {
        USER = VNPE_SUB_COMMAND_ID.CMD_SUB_USER
    }

    public enum VNP_OBJECT_SUBTYPE
    {
        ACTIVATE_CAMERA = VNPE_SUB_COMMAND_ID.CMD_SUB_CAMERA_ACTIVATE
    }

    /// <summary>Items of a system initialization (bit flags).</summary>
    public enum VNP_PRODUCT_INIT_ITEM_FLAG
    {
        ADMIN_LOGIN_INFO = 0x0001
    }

    /// <summary>Media type of a tile that must not drop frames (visual search), after XNSE_MTYPE's.</summary>
    public enum VNP_ECAM_NET_STREAM_TYPE
    {
        VISUAL_SEARCH_H264 = 5
    }

    /// <summary>Packet kind of a command header (VNP_HEADER.type).</summary>
    public enum VNPE_CMD_TYPE
    {
        DATA = 1
    }

    /// <summary>Talk command of CMD_MEDIA_TALK_CONTROL ("cmd": 0 starts, anything else stops).</summary>
    public enum ClientTalkCmdEvent
    {
        start = 0,
        pause = 1
    }

    public enum RecordType
    {
        MANUAL = XNSE_RTYPE.XNSE_RTYPE_MANUAL
    }

    /// <summary>Results of the DataMan calls that return an int (0: not done, -1: requested).</summary>
    public enum ClientResultCode
    {
        ERR_INVALID_PARAMS = -2
    }
}
