using System.Runtime.InteropServices;

namespace DllStrgClientMan
{
    // Server copy of the VNP wire headers and request bodies the sessions read through pointers.
    // Packed, little-endian, byte for byte the client's DataMan.Structs (VNP_HEADER,
    // VNP_CMD_HEADER, VNP_EVT_HEADER, VNP_MEDIA_HEADER); field offsets are the ones the Req_*
    // handlers read.

    /// <summary>Common 14-byte start: "VNP", product, packet type, version, CRC.</summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 14)]
    public unsafe struct vnp_header_tag
    {
        [FieldOffset(0)] public fixed byte id[3];
        [FieldOffset(3)] public byte product;
        [FieldOffset(4)] public ushort type;
        [FieldOffset(6)] public ushort majorversion;
        [FieldOffset(8)] public ushort minorversion;
        [FieldOffset(10)] public uint headerCRC;
    }

    /// <summary>38-byte command header (requests and responses); nPacketTotalSize counts the body bytes after it.</summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 38)]
    public struct cmd_header_tag
    {
        [FieldOffset(4)] public short pvnp_type;
        [FieldOffset(14)] public byte command;
        [FieldOffset(15)] public byte command_sub;
        [FieldOffset(16)] public ushort snSeq;
        [FieldOffset(18)] public uint session;
        [FieldOffset(22)] public uint nPacketTotalSize;
        [FieldOffset(26)] public uint rescode;
        [FieldOffset(30)] public uint reserved1;
        [FieldOffset(34)] public uint reserved2;
    }

    /// <summary>26-byte event header; length counts the body bytes after it.</summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 26)]
    public struct evt_header_tag
    {
        [FieldOffset(4)] public short pvnp_type;
        [FieldOffset(14)] public uint event_id;
        [FieldOffset(18)] public uint session;
        [FieldOffset(22)] public uint length;
    }

    /// <summary>28-byte media packet header; length counts the bytes after it, is_extension 1 marks a frame's first packet.</summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 28)]
    public struct vnp_media_header_tag
    {
        [FieldOffset(4)] public ushort type;
        [FieldOffset(14)] public uint media_session;
        [FieldOffset(18)] public byte media_type;
        [FieldOffset(19)] public ushort frame_sequence;
        [FieldOffset(21)] public ushort packet_sequence;
        [FieldOffset(23)] public uint length;
        [FieldOffset(27)] public byte is_extension;
    }

    /// <summary>
    /// A talk-audio piece as MediaSession.DispatchAudioPacket reads it: the camera OID at offset 1,
    /// nFlags[3] bit 0 first piece / bit 1 last piece, nSeqID the piece's sequence and the piece
    /// length at offset 20.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 24)]
    public unsafe struct MEDIA_HEADER
    {
        [FieldOffset(0)] public byte nType;
        [FieldOffset(1)] public fixed byte aOID[10];
        [FieldOffset(11)] public fixed byte nFlags[4];
        [FieldOffset(16)] public int nSeqID;
        [FieldOffset(20)] public int nLength;
    }

    /// <summary>Binary login body: id at 0, password at 65 (64 characters and a terminator each).</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 130)]
    public struct vnp_req_login_tag { }

    /// <summary>Talk control: command byte (0 start) and the camera OID at 1.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 11)]
    public struct vnp_media_talk_tag { }

    /// <summary>Search (playback) control: command at 0, speed at 1, time_t at 2, record id at 6, media id at 18.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 22)]
    public struct vnp_search_control_tag { }

    /// <summary>Record: camera OID at 0, record type at 10, start/stop byte at 14.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 15)]
    public struct vnp_record_tag { }

    /// <summary>Alarm out: OID at 139, status at 153.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 157)]
    public struct vnp_alarm_out_tag { }

    /// <summary>IV rule request: camera OID at 0, command at 10.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 14)]
    public struct vnp_iv_rule_info_tag { }

    /// <summary>Target object: the unit's UID.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 4)]
    public struct vnp_target_object { }

    /// <summary>PTZ snapshot request: preset byte at 10, camera number at 11.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 15)]
    public struct vnp_ptz_image_req_tag { }

    /// <summary>PTZ position: UID at 0, pan 8, tilt 12, zoom 16, speed 28.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 32)]
    public struct VNP_PTZ_POS { }

    /// <summary>External control: UID at 0, type 4, status 6, index 8, name at 10.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 75)]
    public struct VNP_EXTERNAL_CONTROL_UNIT { }

    /// <summary>VNP_HEADER.type values.</summary>
    public enum DATA_TYPE
    {
        VNP_PTQ = 1,    // request
        VNP_PTR = 2,    // response
        VNP_PTE = 3,    // event
        VNP_PTM = 4,    // media
    }

    public enum DEBUG_FILTER
    {
        ERROR = 1,
    }

    /// <summary>Results of the Req_* handlers other than the manager's own.</summary>
    public enum LOAD_MODULE_RET
    {
        C_MEDIA_NOT_EXIST = -2,
    }

    /// <summary>Bits of User.m_nFuncPermission the storage checks.</summary>
    public enum USER_FUNC_PERMISSION : uint
    {
        DATA_SEARCH = 0x10,     // USER_CAP.SEARCH_LOGIN
    }
}
