/*
 * Base for a media frame assembled from packets. MediaID and FrameSequence come from the header of
 * the first packet in _packetList and read 0 while the list is empty; the public fields hold
 * stream and frame sizes and the frame bytes.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace DataMan
{
    public abstract class MediaStream
    {
        /// <summary>
        /// The attribute only documents the default for tools; the property starts false because
        /// bool defaults to false.
        /// </summary>
        [DefaultValueAttribute(false)]
        public bool StreamComplete { get; protected set; }
        public uint _streamLength = 0, _frameSize = 0;

        public uint MediaID
        {
            get
            {
                if(_packetList.Count > 0)
                {
                    return _packetList[0].PacketHeader.media_session;
                }

                return 0;
            }
        }

        public ushort FrameSequence
        {
            get
            {
                if(_packetList.Count > 0)
                {
                    return _packetList[0].PacketHeader.frame_sequence;
                }

                return 0;
            }
        }
        public byte[] _frame = null;

        public List<Network.Packet<Structs.VNP_MEDIA_HEADER>> _packetList = new List<Network.Packet<Structs.VNP_MEDIA_HEADER>>();
    }
}
