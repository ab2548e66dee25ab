using System;

namespace DataMan.InterfaceParams
{
    /// <summary>
    /// What a tile shows, handed to the caller with MediaOpen_OK / MediaClose_OK: the tile, its
    /// camera and stream, and the multicast group when the storage server streams by multicast.
    /// </summary>
    public class MediaItem
    {
        public int _tileID;
        public int _serverGroupID;
        public uint _cameraID;
        public int _mediaType;
        public byte _videoFormat;
        public ushort _frameWidth;
        public ushort _frameHeight;
        public uint _multicastAddress;
        public ushort _multicastPort;
        public uint _multicastMediaID;
    }

    /// <summary>A master server's answer to the discovery scan; only its address is read.</summary>
    public class NIW_DATAPACKET_IPINSTALLER
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] chIPAddress = new byte[16];
    }
}
