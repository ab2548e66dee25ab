/*
 * Frames a byte array on a stream as a 4-byte length prefix followed by the payload. Both
 * directions close the stream afterwards, so each stream carries exactly one message.
 */
using System;
using System.IO;

namespace PipeLibrary
{
    public static class PipeStream
    {
        public static Byte[] Read(this Stream stream)
        {
            Int32 len = 0;
            Byte[] lenbuf = new Byte[4];
            stream.Read(lenbuf, 0, 4);
            len = BitConverter.ToInt32(lenbuf, 0);

            Byte[] buf = new Byte[len];
            Int32 offset = 0;
            // Loops because one Read may return fewer bytes than asked; if the stream ends early,
            // the unread tail of buf stays zero.
            while (offset < len)
            {
                Int32 read = stream.Read(buf, offset, len - offset);
                if (read <= 0) break;
                offset += read;
            }
            stream.Close();

            return buf;
        }
        public static Int32 Write(this Stream stream, Byte[] src)
        {
            Int32 totalsize = 0;

            // For a 10-byte src the prefix adds 4 bytes, so 14 bytes are written and returned.
            Byte[] lenbuf = BitConverter.GetBytes(src.Length);
            Byte[] buf = new Byte[src.Length + lenbuf.Length];

            Buffer.BlockCopy(lenbuf, 0, buf, 0, lenbuf.Length);
            Buffer.BlockCopy(src, 0, buf, lenbuf.Length, src.Length);
            totalsize = buf.Length;

            stream.Write(buf, 0, buf.Length);
            stream.Flush();
            stream.Close();

            return totalsize;
        }
    }
}
