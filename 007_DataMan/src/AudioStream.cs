using System;
using DataMan.Diagnostics;
using DataMan.Network;
using DataMan.Structs;
using DataMan.Utility;

namespace DataMan
{
    /// <summary>
    /// Reassembles one audio frame from its media packets (008_DataMan/src/MediaStream.cs). The
    /// packet with is_extension 1 carries the MEDIA_AUDIO_HEADER that gives the frame size.
    /// </summary>
    public sealed class AudioStream : MediaStream
    {
        public void AddAudioPacket(Packet<VNP_MEDIA_HEADER> packet)
        {
            int index = 0;
            var packetHeader = packet.PacketHeader;
            var packetStream = packet.PacketStream;
            int headerSize = Marshal.SizeOf(typeof(VNP_MEDIA_HEADER));

            // Drops a packet that is too short for a VNP_MEDIA_HEADER, or whose length claims more
            // payload than follows the header, so the copy in CompleteAudioFrame stays within each
            // packet.
            if (packetStream == null || packetStream.Length < headerSize
                || packetHeader.length > packetStream.Length - headerSize)
                return;

            // A repeated packet_sequence is dropped, so its payload is not counted twice in
            // _streamLength.
            index = _packetList.FindIndex(item => item.PacketHeader.packet_sequence == packetHeader.packet_sequence);
            if (index != -1)
                return;

            if (packetHeader.is_extension == 1)
            {
                if (packetStream.Length < headerSize + Marshal.SizeOf(typeof(MEDIA_AUDIO_HEADER)))
                    return;

                // The header packet always goes first, so the frame starts with the
                // MEDIA_AUDIO_HEADER bytes.
                _packetList.Insert(0, packet);

                var audioHeader = (MEDIA_AUDIO_HEADER)ObjectByteArrayConverter.ByteArrayToObject(packet.PacketStream,
                    Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)), typeof(MEDIA_AUDIO_HEADER));

                // The size includes the audio header, because _streamLength adds this packet's
                // whole payload, header and all. E.g. frame_size 320 gives 320 plus the header
                // size.
                _frameSize = (uint)Marshal.SizeOf(typeof(MEDIA_AUDIO_HEADER)) + audioHeader.frame_size;

                _streamLength += packetHeader.length;

                if (_streamLength >= _frameSize)
                {
                    StreamComplete = true;

                    CompleteAudioFrame();
                }
            }
            else
            {
                // A data packet goes before the first stored packet whose sequence is higher and
                // less than 31676 away; if there is none, it is appended.
                index = _packetList.FindIndex(item => (Math.Abs(item.PacketHeader.packet_sequence - packetHeader.packet_sequence) < 31676)
                         && item.PacketHeader.packet_sequence > packetHeader.packet_sequence);

                if (index == -1)
                    index = _packetList.Count;

                _packetList.Insert(index, packet);

                _streamLength += packetHeader.length;

                // Until the header packet arrives _frameSize is 0, so data packets only pile up;
                // the header branch then tests completion with the full count.
                if (_frameSize > 0 && _streamLength >= _frameSize)
                {
                    StreamComplete = true;

                    CompleteAudioFrame();
                }
            }
        }

        private void CompleteAudioFrame()
        {
            // On an exception it is only logged, and _frame keeps whatever part was already
            // copied.
            try
            {
                if (StreamComplete)
                {
                    _frame = new byte[_frameSize];
                    int index = 0;
                    int headerSize = Marshal.SizeOf(typeof(VNP_MEDIA_HEADER));

                    foreach (var item in _packetList)
                    {
                        var packetHeader = item.PacketHeader;
                        var packetStream = item.PacketStream;

                        // Each packet adds at most its payload length, cut at the frame end; bytes
                        // past _frameSize are dropped.
                        int count = (int)Math.Min(packetHeader.length, _frame.Length - index);
                        Array.Copy(packetStream, headerSize, _frame, index, count);
                        index += count;

                        if (index >= _frame.Length)
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                SolralixDebug.WriteLine("[AudioStream.CompleteAudioFrame]" + exp.ToString());
            }
        }

        public byte[] GetAudioFrame()
        {
            return _frame;
        }
    }
}
