/*
 * Builds a byte stream from a fixed-layout header, optionally followed by a struct or raw byte
 * body and extra bytes, and reads a header back from received bytes. The single-type Packet either
 * serializes a header or copies received bytes and converts them to a header. Its Append grows the
 * stream as more bytes arrive. The two-type Packet writes header, body and optional extended data
 * back to back. All sizes come from Marshal.SizeOf, so the header and struct body types need a
 * marshallable layout.
 */
using System;
using System.Collections.Generic;

using DataMan.Utility;
using DataMan.Diagnostics;
using System.Runtime.InteropServices;

namespace DataMan.Network
{
    public sealed class Packet<T>
    {
        #region 构造函数(2)
        public Packet(T packetHeader)
        {
            // The buffer is exactly the marshalled size of T, and ObjectToByteArray fills it
            // through the ref argument.
            var packetStream = new Byte[Marshal.SizeOf(typeof(T))];
            ObjectByteArrayConverter.ObjectToByteArray(packetHeader, ref packetStream);
            PacketHeader = packetHeader;
            PacketStream = packetStream;
        }
        public Packet(byte[] packetStream, int length)
        {
            try
            {
                // Only the first length bytes are copied, so this packet keeps its own array apart
                // from the caller's receive buffer.
                byte[] tmpPacket = new byte[length];
                Array.Copy(packetStream, tmpPacket, length);
                PacketStream = tmpPacket;
                PacketHeader = (T)ObjectByteArrayConverter.ByteArrayToObject(tmpPacket, typeof(T));
            }
            catch (Exception exp)
            {
                // The exception is logged and not rethrown, so the constructor returns normally
                // even when conversion fails.
                SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", exp.GetBaseException().StackTrace, exp.ToString()));
            }
        }
        #endregion
        /// <summary>
        /// 包头部分
        /// </summary>
        public T PacketHeader { get; private set; }
        /// <summary>
        /// 整个数据包
        /// </summary>
        public byte[] PacketStream { get; private set; }
        /// <summary>
        /// 数据长度
        /// </summary>
        public int PacketStreamLength
        {
            get
            {
                return PacketStream.Length;
            }
        }
        /// <summary>
        /// 在数据包后面附加数据
        /// </summary>
        public void Append(byte[] packetStream, int length)
        {
            byte[] tmpStream = new Byte[PacketStream.Length + length];
            PacketStream.CopyTo(tmpStream, 0);
            Array.Copy(packetStream, 0, tmpStream, PacketStream.Length, length);

            // The header is converted only on the append where the stream first reaches the header
            // size. For example, with a header of 8 bytes, a stream of 5 and an append of 4, 5 < 8
            // and 9 >= 8, so it converts. Later appends skip this step.
            if (PacketStream.Length < Marshal.SizeOf(typeof(T)) && (PacketStream.Length + length) >= Marshal.SizeOf(typeof(T)))
            {
                PacketHeader = (T)ObjectByteArrayConverter.ByteArrayToObject(tmpStream, typeof(T));
            }

            // The stream is replaced only after the check, because the check needs the length from
            // before this append.
            PacketStream = tmpStream;
        }
    }

    /// <summary>
    /// 包体为结构体
    /// </summary>
    public sealed class Packet<T1, T2>
    {
        private T1 _packetHeader;
        private T2 _packetBody;
        #region 构造函数(2)
        public Packet(T1 packetHeader, T2 packetBody)
        {
            _packetHeader = packetHeader;
            _packetBody = packetBody;

            // A byte array body is detected at run time and copied raw at its actual length, since
            // Marshal.SizeOf describes a struct layout and not an array's length.
            if (_packetBody.GetType() == typeof(Byte[]))
            {
                var packetBodyBytes = _packetBody as byte[];

                var packetStream = new byte[Marshal.SizeOf(typeof(T1)) + packetBodyBytes.Length];

                ObjectByteArrayConverter.ObjectToByteArray(_packetHeader, ref packetStream);
                Array.Copy(packetBodyBytes, 0, packetStream, Marshal.SizeOf(typeof(T1)), packetBodyBytes.Length);
                PacketStream = packetStream;
            }
            else
            {
                var packetStream = new byte[Marshal.SizeOf(typeof(T1)) + Marshal.SizeOf(typeof(T2))];

                ObjectByteArrayConverter.ObjectToByteArray(_packetHeader, ref packetStream);
                // The body is marshalled into the same buffer at offset SizeOf(T1), directly after
                // the header.
                ObjectByteArrayConverter.ObjectToByteArray(_packetBody, ref packetStream, Marshal.SizeOf(typeof(T1)));

                PacketStream = packetStream;
            }
        }

        public Packet(T1 packetHeader, T2 packetBody, byte[] extendedData)
        {
            _packetHeader = packetHeader;
            _packetBody = packetBody;

            if (_packetBody.GetType() == typeof(Byte[]))
            {
                var packetBodyBytes = _packetBody as byte[];

                var packetStream = new byte[Marshal.SizeOf(typeof(T1)) + packetBodyBytes.Length + extendedData.Length];

                ObjectByteArrayConverter.ObjectToByteArray(_packetHeader, ref packetStream);
                Array.Copy(packetBodyBytes, 0, packetStream, Marshal.SizeOf(typeof(T1)), packetBodyBytes.Length);
                // The extended data starts after the header plus the raw body length.
                Array.Copy(extendedData, 0, packetStream, Marshal.SizeOf(typeof(T1)) + packetBodyBytes.Length, extendedData.Length);
                PacketStream = packetStream;
            }
            else
            {
                var packetStream = new byte[Marshal.SizeOf(typeof(T1)) + Marshal.SizeOf(typeof(T2)) + extendedData.Length];

                ObjectByteArrayConverter.ObjectToByteArray(_packetHeader, ref packetStream);
                ObjectByteArrayConverter.ObjectToByteArray(_packetBody, ref packetStream, Marshal.SizeOf(typeof(T1)));
                // Here the extended data starts after the header and the marshalled body size.
                Array.Copy(extendedData, 0, packetStream, Marshal.SizeOf(typeof(T1)) + Marshal.SizeOf(typeof(T2)), extendedData.Length);

                PacketStream = packetStream;
            }
        }
        #endregion

        public byte[] PacketStream { get; private set; }
    }
}
