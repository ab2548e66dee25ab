/*
 * Reassembles one video frame from sequenced media packets held in the inherited _packetList. The
 * extension packet carries a MEDIA_VIDEO_HEADER that fixes the total frame size and the frame's
 * metadata. Other fragments are inserted in sequence order whenever they arrive, and every payload
 * length is added to _streamLength. Once that sum reaches the known frame size, CompleteVideoFrame
 * concatenates the payloads into _frame, which GetVideoFrame returns. A zero-length packet instead
 * marks end of stream and yields a header-only END_STREAM frame.
 */
using System;
using DataMan.Network;
using DataMan.Structs;
using System.Runtime.InteropServices;
using DataMan.Utility;
using DataMan.Diagnostics;


namespace DataMan
{
    public sealed class VideoStream : MediaStream
    {
        public VideoStream()
        {
        }

        /// <summary>
        /// A packet whose header length is zero is treated as the end-of-stream marker and
        /// completes the stream immediately.
        /// </summary>
        public VideoStream(Packet<VNP_MEDIA_HEADER> packet)
        {
            if (packet.PacketHeader.length > 0)
            {
                AddVideoPacket(packet);
            }
            else
            {
                _packetList.Add(packet);
                StreamComplete = true;

                // If _frameSize is not positive, this builds the header-only END_STREAM frame
                // rather than copying payloads.
                CompleteVideoFrame();
            }
        }

        public UInt16 FrameWidth { get; private set; }
        public UInt16 FrameHeight { get; private set; }
        public byte VideoFormat { get; private set; }
        public Int64 FrameTime { get; private set; }
        public byte FrameType { get; private set; }

        public void AddVideoPacket(Packet<VNP_MEDIA_HEADER> packet)
        {
            VNP_MEDIA_HEADER header = packet.PacketHeader;

            int index = ObjectByteArrayConverter.FindIndex(_packetList, item => item.PacketHeader.packet_sequence == header.packet_sequence);

            // When a sequence number repeats, the first copy is kept and the new one is discarded.
            if (index != -1) return;          // duplicate packet

            // The declared payload must fit in the bytes after VNP_MEDIA_HEADER; if that header
            // were 20 bytes, a 1000-byte stream could declare at most 980.
            if (packet.PacketStream == null ||
                header.length > (long)packet.PacketStream.Length - Marshal.SizeOf(typeof(VNP_MEDIA_HEADER))) return;      // length exceeds packet data

            if (header.is_extension == 1)
            {
                // Placed first so that its payload, which begins with MEDIA_VIDEO_HEADER, leads
                // the assembled frame.
                _packetList.Insert(0, packet);
                MEDIA_VIDEO_HEADER frame = (MEDIA_VIDEO_HEADER)ObjectByteArrayConverter.ByteArrayToObject(packet.PacketStream, Marshal.SizeOf(typeof(VNP_MEDIA_HEADER)), typeof(MEDIA_VIDEO_HEADER));
                // The size counts the video header itself because that header is copied into
                // _frame too; frame_size 5000 gives the header size plus 5000.
                _frameSize = (UInt32)Marshal.SizeOf(typeof(MEDIA_VIDEO_HEADER)) + frame.frame_size;
                FrameWidth = frame.frame_width;
                FrameHeight = frame.frame_height;
                VideoFormat = frame.codec_type;
                // Combines the two time parts with the high part scaled by 1000, so high 3 and low
                // 250 give 3250.
                FrameTime = frame.rec_time_high * 1000 + frame.rec_time_low;
                FrameType = frame.frame_type;

                _streamLength += header.length;

                if (_streamLength >= _frameSize)
                {
                    StreamComplete = true;
                    CompleteVideoFrame();
                }
            }
            else
            {
                // Finds the first stored packet with a later sequence within 31676 of this one;
                // with 65530 stored, an arriving 2 differs by 65528, so 65530 is not counted as
                // later and 2 is placed after it.
                index = ObjectByteArrayConverter.FindIndex(_packetList, item => (Math.Abs(item.PacketHeader.packet_sequence - header.packet_sequence) < 31676) && item.PacketHeader.packet_sequence > header.packet_sequence);

                if (index == -1)
                {
                    index = _packetList.Count;
                }

                _packetList.Insert(index, packet);

                _streamLength += header.length;

                // Fragments that arrive before the extension are counted but cannot complete the
                // frame until _frameSize is known.
                if (_frameSize > 0 && _streamLength >= _frameSize)
                {
                    StreamComplete = true;
                    CompleteVideoFrame();
                }
            }
        }

        private void CompleteVideoFrame()
        {
            try
            {
                if (StreamComplete)
                {
                    if (_frameSize > 0)
                    {
                        _frame = new byte[_frameSize];
                        int streamIndex = 0;
                        int headerSize = Marshal.SizeOf(typeof(VNP_MEDIA_HEADER));

                        foreach (Packet<VNP_MEDIA_HEADER> packet in _packetList)
                        {
                            VNP_MEDIA_HEADER header = packet.PacketHeader;
                            byte[] packetByteStream = packet.PacketStream;

                            // Each copy is clamped to the packet's real payload and to the space
                            // left in _frame, so surplus bytes beyond the frame size are dropped.
                            int count = Math.Min((int)header.length, packetByteStream.Length - headerSize);
                            count = Math.Min(count, _frame.Length - streamIndex);
                            // Happens once the frame is full or a packet carries no payload.
                            if (count <= 0)
                            {
                                continue;
                            }

                            Array.Copy(packetByteStream, headerSize, _frame, streamIndex, count);

                            streamIndex += count;
                        }
                    }
                    else
                    {
                        // Only stream_type and frame_type are set, and every other header field
                        // keeps its default.
                        MEDIA_VIDEO_HEADER header = new MEDIA_VIDEO_HEADER();
                        header.stream_type = (byte)MEDIA_HEADER_TYPE.VIDEO;
                        header.frame_type = (byte)MEDIA_VIDEO_FRAME_TYPE.END_STREAM;
                        _frame = new byte[Marshal.SizeOf(typeof(MEDIA_VIDEO_HEADER))];

                        ObjectByteArrayConverter.ObjectToByteArray(header, ref _frame);

                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is only logged, and _frame keeps whatever was copied before it.
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex));
            }
        }

        public byte[] GetVideoFrame()
        {
            // Returns the stream's own buffer, so changes made by the caller affect this stream.
            return _frame;
        }
    }
}
