using System;
using DataMan.Structs;

namespace DataMan
{
    /// <summary>
    /// Cuts one talk (push-to-talk) audio frame into media packets for the storage server. The
    /// data is the camera's oid followed by the frame; the first piece is marked is_extension 1.
    /// TransferSize 0 sends it in one piece (TCP), otherwise in pieces of that many bytes (UDP).
    /// GetAudioBytes returns the next piece, with PacketHeader set for it, and null at the end.
    /// </summary>
    sealed class AudioTransfer
    {
        private const byte MEDIA_TYPE_AUDIO = 2;

        private byte[] _data;
        private int _offset;
        private ushort _frameSequence;
        private ushort _packetSequence;

        public int TransferSize { get; set; }
        public VNP_MEDIA_HEADER PacketHeader { get; private set; }

        public void SetAudioFrame(byte[] cameraID2, ushort frameSequence, byte[] frame)
        {
            byte[] oid = cameraID2 ?? new byte[0];
            _data = new byte[oid.Length + frame.Length];
            Array.Copy(oid, _data, oid.Length);
            Array.Copy(frame, 0, _data, oid.Length, frame.Length);
            _offset = 0;
            _frameSequence = frameSequence;
            _packetSequence = 0;
        }

        public byte[] GetAudioBytes()
        {
            if (_data == null || _offset >= _data.Length)
                return null;

            int size = (TransferSize <= 0) ? _data.Length - _offset : Math.Min(TransferSize, _data.Length - _offset);
            byte[] piece = new byte[size];
            Array.Copy(_data, _offset, piece, 0, size);

            PacketHeader = new VNP_MEDIA_HEADER
            {
                type = VNP_MSG_TYPE.MEDIA,
                media_type = MEDIA_TYPE_AUDIO,
                frame_sequence = _frameSequence,
                packet_sequence = _packetSequence++,
                length = (uint)size,
                is_extension = (byte)(_offset == 0 ? 1 : 0)
            };

            _offset += size;
            return piece;
        }
    }
}
