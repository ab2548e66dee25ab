using System.Runtime.InteropServices;

namespace DataMan.Structs
{
    // Packet headers of the VNP protocol. DataMan.Marshal writes and reads them field by field in
    // declaration order, base class first, packed, little-endian: the server's header structs
    // (CommonLib.Network side) must lay out the same bytes.

    /// <summary>Common 14-byte start of every packet: "VNP", product, packet type, version, CRC.</summary>
    public class VNP_HEADER
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] id = { (byte)'V', (byte)'N', (byte)'P' };     //  0
        public byte product;                                        //  3
        public ushort type = VNP_MSG_TYPE.CREQ;                     //  4  VNP_MSG_TYPE
        public ushort majorversion;                                 //  6
        public ushort minorversion;                                 //  8
        public uint headerCRC;                                      // 10
    }

    /// <summary>38-byte command header (request and response); length counts the bytes after it.</summary>
    public class VNP_CMD_HEADER : VNP_HEADER
    {
        public byte command;                                        // 14  VNPE_COMMAND_ID
        public byte command_sub;                                    // 15
        public ushort sequence;                                     // 16
        public uint session;                                        // 18
        public uint length;                                         // 22
        public uint rescode;                                        // 26  VNPE_RESPONSE_CODE
        public uint reserved1;                                      // 30
        public uint reserved2;                                      // 34  VNPE_INTERFACE_TYPE on requests
    }

    /// <summary>Event header; length counts the bytes after it.</summary>
    public class VNP_EVT_HEADER : VNP_HEADER
    {
        public uint event_id;                                       // 14  VNPE_EVENT_ID
        public uint session;                                        // 18
        public uint length;                                         // 22
    }

    /// <summary>Media packet header; length counts the frame bytes after it.</summary>
    public class VNP_MEDIA_HEADER : VNP_HEADER
    {
        public uint media_session;                                  // 14  (session id << 16) + tile
        public byte media_type;                                     // 18
        public ushort frame_sequence;                               // 19
        public ushort packet_sequence;                              // 21
        public uint length;                                         // 23
        public byte is_extension;                                   // 27  1: a MEDIA_*_HEADER starts the data
    }

    /// <summary>Packet types (VNP_HEADER.type).</summary>
    public static class VNP_MSG_TYPE
    {
        public const ushort CREQ = 1;
        public const ushort CRESP = 2;
        public const ushort EVT = 3;
        public const ushort MEDIA = 4;
    }

    /// <summary>Body of CMD_MEDIA_LINK: binds a media connection to a control session.</summary>
    public class VNP_MEDIA_LINK
    {
        public byte mtype;                                          // MediaType
    }

    /// <summary>Frame header at the start of the first packet of a video frame (is_extension 1).</summary>
    public class MEDIA_VIDEO_HEADER
    {
        public byte stream_type;                                    // MEDIA_HEADER_TYPE
        public byte frame_type;                                     // MEDIA_VIDEO_FRAME_TYPE
        public byte codec_type;                                     // CODEC_TYPE
        public ushort frame_width;
        public ushort frame_height;
        public uint frame_size;                                     // bytes after this header
        public uint rec_time_high;                                  // seconds (time_t)
        public uint rec_time_low;                                   // milliseconds
    }

    /// <summary>Frame header at the start of the first packet of an audio frame (is_extension 1).</summary>
    public class MEDIA_AUDIO_HEADER
    {
        public byte stream_type;
        public byte codec_type;
        public uint frame_size;
        public uint rec_time_high;
        public uint rec_time_low;
    }

    public enum MEDIA_HEADER_TYPE
    {
        VIDEO = 1
    }

    public enum MEDIA_VIDEO_FRAME_TYPE
    {
        END_STREAM = 0xFF
    }

    /// <summary>Media session kind of a TCP media connection.</summary>
    public enum VNP_MREQ_MTYPE
    {
        MREQ_BACKUP = 2
    }

    public enum VNP_MREQ_PROTOCOL
    {
        TCP = 1     // MediaProtocol.VN_MEDIA_PROTOCOL_TCP
    }
}
