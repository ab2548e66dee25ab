/*
 * Packet<T> keeps a header of type T together with its raw bytes. It is built either by
 * serializing a header or from received bytes, and Append can grow those bytes, decoding the
 * header once enough have arrived. Packet<T1, T2> concatenates a serialized header, a body given
 * as raw bytes or as a structure, and optional extra bytes into one array.
 */
using System;
using System.Runtime.InteropServices;
using DataMan.Diagnostics;
using DataMan.Utility;

namespace DataMan.Network
{
    #region StateObject Class
    class StateObject
    {
        public object Packet { get; set; }
        public global::DataMan.EventArgs.DeviceEventArgs EventArgs { get; set; }
        public object Data { get; set; }
    }
    #endregion
    #region Packet Class -> Stream
    public sealed class Packet<T>
    {
        public Packet(T packetHeader)
        {
            // Sized by the reflection-based SizeOf, so the header's fields must fit the layout
            // that SizeOf computes.
            var byteArray = new byte[Marshal.SizeOf(typeof (T))];

            packetHeader.ObjectToByteArray(ref byteArray);

            PacketHeader = packetHeader;
            PacketStream = byteArray;
        }

        public Packet(byte[] packetStream, int length)
        {
            try
            {
                // Only the first length bytes are kept, so the packet owns its copy while the
                // caller reuses its buffer.
                var pStream = new byte[length];
                Array.Copy(packetStream, pStream, length);

                PacketHeader = (T)pStream.ByteArrayToObject(typeof(T));
                PacketStream = pStream;
            }
            catch(Exception ex)
            {
                // If the copy or decode fails, PacketStream and PacketHeader keep their defaults,
                // so PacketStream is null.
                SolralixDebug.WriteLine("Exception : {0} - {1}", ex.GetBaseException().StackTrace, ex);
            }
        }

        public T PacketHeader { get; private set; }
        public byte[] PacketStream { get; private set; }

        public int PacketStreamLength
        {
            get { return PacketStream.Length; }
        }

        public void Append(byte[] packetStream, int length)
        {
            // Old and new bytes are joined into a new array; the previous array is not modified.
            var pStream = new byte[PacketStream.Length + length];
            PacketStream.CopyTo(pStream, 0);
            Array.Copy(packetStream, 0, pStream, PacketStream.Length, length);

            // The header is decoded once, on the append that first reaches SizeOf(T); with a
            // 20-byte header, 12 bytes held and 10 appended, 22 >= 20 triggers the decode and
            // later appends skip it.
            if (PacketStream.Length < Marshal.SizeOf(typeof(T)) &&
                PacketStream.Length + length >= Marshal.SizeOf(typeof(T)))
            {
                PacketHeader = (T) pStream.ByteArrayToObject(typeof (T));
            }

            PacketStream = pStream;
        }
    }

    public sealed class Packet<T1, T2>
    {
        private T1 _packetHeader;
        private T2 _packetBody;

        public Packet(T1 packetHeader, T2 packetBody)
        {
            _packetHeader = packetHeader;
            _packetBody = packetBody;

            // A byte[] body is copied raw after the header; any other body is serialized by
            // reflection at offset SizeOf(T1). A null body throws on GetType.
            if(_packetBody.GetType() == typeof(byte[]))
            {
                var bodyData = _packetBody as byte[];
                var pStream = new byte[Marshal.SizeOf(typeof (T1)) + bodyData.Length];
                _packetHeader.ObjectToByteArray(ref pStream);
                Array.Copy(bodyData, 0, pStream, Marshal.SizeOf(typeof (T1)), bodyData.Length);

                PacketStream = pStream;
            }
            else
            {
                var pStream = new byte[Marshal.SizeOf(typeof (T1)) + Marshal.SizeOf(typeof (T2))];
                _packetHeader.ObjectToByteArray(ref pStream);
                _packetBody.ObjectToByteArray(ref pStream, Marshal.SizeOf(typeof (T1)));

                PacketStream = pStream;
            }
        }

        public Packet(T1 packetHeader, T2 packetBody, byte[] extendedData)
        {
            _packetHeader = packetHeader;
            _packetBody = packetBody;

            if (_packetBody.GetType() == typeof(byte[]))
            {
                var bodyData = _packetBody as byte[];
                // Layout: header, then body, then extendedData, with no length fields between
                // them.
                var pStream = new byte[Marshal.SizeOf(typeof(T1)) + bodyData.Length + extendedData.Length];
                _packetHeader.ObjectToByteArray(ref pStream);
                Array.Copy(bodyData, 0, pStream, Marshal.SizeOf(typeof(T1)), bodyData.Length);
                Array.Copy(extendedData, 0, pStream, Marshal.SizeOf(typeof(T1)) + bodyData.Length, extendedData.Length);

                PacketStream = pStream;
            }
            else
            {
                // The structure body occupies exactly SizeOf(T2) bytes, and extendedData starts
                // right after it.
                var pStream = new byte[Marshal.SizeOf(typeof(T1)) + Marshal.SizeOf(typeof(T2)) + extendedData.Length];
                _packetHeader.ObjectToByteArray(ref pStream);
                _packetBody.ObjectToByteArray(ref pStream, Marshal.SizeOf(typeof(T1)));
                Array.Copy(extendedData, 0, pStream, Marshal.SizeOf(typeof(T1)) + Marshal.SizeOf(typeof(T2)), extendedData.Length);

                PacketStream = pStream;
            }
        }

        public byte[] PacketStream { get; private set; }
    }
    #endregion
}
