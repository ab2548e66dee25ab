/*
 * Models the header records of an AVI file as mutable classes, each able to flatten itself into a
 * fixed-size byte array for writing. Each GetByte call allocates a new buffer and copies the
 * fields in declaration order with BitConverter, stepping an offset by each field's width, so the
 * byte layout follows the field order and sizes by hand. sAviInfo groups one main header, three
 * stream headers, the audio, video and text format headers, the two streams and the per-stream
 * frame counters so that one object carries a file's state.
 */
using System;
using System.Text;
using System.IO;
namespace WEB_CLIENT_CC.MediaManager
{
    /// <summary>
    /// Holds shared values as static fields that are not const or readonly, so a value assigned
    /// anywhere is seen by every reader.
    /// </summary>
    public class avilibe_h
    {
        /// <summary>
        /// 260 matches the classic Windows MAX_PATH limit on path length in characters.
        /// </summary>
        public static int MAX_PATH = 260;
        /// <summary>
        /// The AVIF_ values are distinct single bits, so several can be combined with bitwise OR
        /// into AVIMAINHEADER.dwFlags and tested with AND.
        /// </summary>
        public static uint AVIF_HASINDEX = 0x00000010;       // Index at end of file?
        public static uint AVIF_MUSTUSEINDEX = 0x00000020;
        public static uint AVIF_ISINTERLEAVED = 0x00000100;
        public static uint AVIF_WASCAPTUREFILE = 0x00010000;
        public static uint AVIF_COPYRIGHTED = 0x00020000;
        /// <summary>
        /// 1024 * 1024 gives 1,048,576.
        /// </summary>
        public static int MAX_FRAME_SIZE = 1024 * 1024;

    }
    /// <summary>
    /// Mirrors the AVI 'avih' main header: sixteen 32-bit values, counting the four reserved words,
    /// which GetByte writes as 64 bytes.
    /// </summary>
    public class AVIMAINHEADER
    {
        public uint fcc;               // 'avih
        public uint cb;                // size of AVIMAINHEADER
        public uint dwMicroSecPerFrame;    // frame display rate (or 0L)
        public uint dwMaxBytesPerSec;      // max. transfer rate
        public uint dwPaddingGranularity;  // pad to multiples of this
        public uint dwFlags;               // the ever-present flags
        public uint dwTotalFrames;         // # frames in file
        public uint dwInitialFrames;       
        public uint dwStreams;
        public uint dwSuggestedBufferSize;
        public uint dwWidth;
        public uint dwHeight;
        /// <summary>
        /// GetByte reads indexes 0 to 3, so this array must keep at least four elements or
        /// serialization throws IndexOutOfRangeException.
        /// </summary>
        public uint[] dwReserved = new uint[4];
        /// <summary>
        /// Writes each field as 4 bytes at offsets 0, 4, 8 … 60, for example dwWidth at 40,
        /// dwHeight at 44 and the reserved words at 48 to 60, filling the 64-byte buffer exactly.
        /// Byte order is BitConverter's, little-endian on x86 and x64.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] count = new byte[64];
            byte[] temp;
            int offset = 0;
            int len = 4;
            // The first field is copied at offset 0; each later field advances offset before its
            // copy.
            temp = BitConverter.GetBytes(fcc);
            Array.Copy(temp, 0, count, 0, temp.Length);
            temp = BitConverter.GetBytes(cb);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwMicroSecPerFrame);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwMaxBytesPerSec);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwPaddingGranularity);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwFlags);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwTotalFrames);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwInitialFrames);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwStreams);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwSuggestedBufferSize);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwWidth);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwHeight);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwReserved[0]);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwReserved[1]);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwReserved[2]);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(dwReserved[3]);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            return count;
        }
    }
    /// <summary>
    /// Mirrors the per-stream 'strh' header; sAviInfo uses one instance each for the audio, video
    /// and text streams.
    /// </summary>
    public class AVISTREAMHEADER
    {
        public uint fcc;               // 'strh'
        public uint cb;                // size of AVISTREAMHEADER
        public uint fccType;               // stream type codes
        public uint fccHandler;
        public uint dwFlags;               // Contains AVITF_* flags
        public ushort wPriority;
        public ushort wLanguage;
        public uint dwInitialFrames;
        public uint dwScale;
        public uint dwRate;                    // dwRate / dwScale == samples/second
        public uint dwStart;
        public uint dwLength;                  // In units above...
        public uint dwSuggestedBufferSize;
        public uint dwQuality;
        public uint dwSampleSize;

        /// <summary>
        /// GetByte reads this rectangle's left, top, right and bottom members.
        /// </summary>
        public rcFrame rcFrame;

        /// <summary>
        /// Layout: fcc 0, cb 4, fccType 8, fccHandler 12, dwFlags 16, wPriority 20, wLanguage 22,
        /// dwInitialFrames 24, then 4-byte steps to dwSampleSize at 52 and rcFrame.left at 56, with
        /// top, right and bottom at 58, 60 and 62. With a 64-byte buffer the rectangle members must
        /// each yield 2 bytes, or Array.Copy runs past the end and throws.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] count = new byte[64];
                byte[] temp;
                int offset = 0;
                int len = 4;
                temp = BitConverter.GetBytes(fcc);
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(cb);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(fccType);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(fccHandler);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwFlags);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(wPriority);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(wLanguage);
                // wPriority and wLanguage are ushorts of 2 bytes, so the offset steps by 2 after
                // each of them instead of by len.
                offset += 2;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwInitialFrames);
                offset += 2;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwScale);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwRate);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwStart);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwLength);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwSuggestedBufferSize);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwQuality);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(dwSampleSize);
                offset += len;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(this.rcFrame.left);
                offset += len; ;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(this.rcFrame.top);
                // From here the step is 2, which fits 16-bit rectangle members.
                offset += 2;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(this.rcFrame.right);
                offset += 2;
                Array.Copy(temp, 0, count, offset, temp.Length);
                temp = BitConverter.GetBytes(this.rcFrame.bottom);
                offset += 2;
                Array.Copy(temp, 0, count, offset, temp.Length);
                return count;
        }
    }
    /// <summary>
    /// Audio format record in the Windows WAVEFORMATEX layout, 18 bytes when flattened.
    /// </summary>
    public class WAVEFORMATEX
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;
        /// <summary>
        /// len is 2, the width of a ushort, and the offset advances by len * 2 after each 4-byte
        /// field. Trace: wFormatTag 0, nChannels 2, nSamplesPerSec 4, nAvgBytesPerSec 8,
        /// nBlockAlign 12, wBitsPerSample 14, cbSize 16, ending at byte 18.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] count = new byte[18];
            byte[] temp;
            int offset = 0;
            int len = 2;
            temp = BitConverter.GetBytes(wFormatTag);
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(nChannels);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(nSamplesPerSec);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(nAvgBytesPerSec);
            offset += (int)len * 2;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(nBlockAlign);
            offset += (int)len * 2;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(wBitsPerSample);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(cbSize);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            return count;
        }
    }
    /// <summary>
    /// Video format record in the BITMAPINFOHEADER layout, flattened to 40 bytes.
    /// </summary>
    public class BITMAPINFOHEAD {
        public uint biSize;
        public int biWidth;
        /// <summary>
        /// Signed, so a negative value is written as its two's-complement bytes.
        /// </summary>
        public int biHeight;
        public ushort biPlanes;
        public ushort biBitCount;
        public uint biCompression;
        public uint biSizeImage;
	    public int biXPelsPerMeter;
	    public int biYPelsPerMeter;
	    public uint biClrUsed;
	    public uint biClrImportant;
        /// <summary>
        /// Offsets: biSize 0, biWidth 4, biHeight 8, biPlanes 12, biBitCount 14, biCompression 16,
        /// biSizeImage 20, pixel densities 24 and 28, biClrUsed 32, biClrImportant 36. The two
        /// ushorts step the offset by 2 instead of len.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] count = new byte[40];
            byte[] temp;
            int offset = 0;
            int len = 4;
            temp = BitConverter.GetBytes(biSize);
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biWidth);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biHeight);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biPlanes);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biBitCount);
            offset += 2;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biCompression);
            offset += 2;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biSizeImage);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biXPelsPerMeter);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biYPelsPerMeter);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biClrUsed);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            temp = BitConverter.GetBytes(biClrImportant);
            offset += len;
            Array.Copy(temp, 0, count, offset, temp.Length);
            return count;
        }
    }
    /// <summary>
    /// A struct, so assigning it copies DataSize instead of sharing a reference as the header
    /// classes do.
    /// </summary>
    public struct TXTINFOHEADER
    {
        public UInt64 DataSize;
        public byte[] GetByte()
        {
            // Returns 40 bytes of which only the first 8 hold DataSize; the other 32 stay zero
            // from allocation.
            byte[] count = new byte[40];
            byte[] temp;
            int offset = 0;
            temp = BitConverter.GetBytes(DataSize);
            Array.Copy(temp, 0, count, offset, temp.Length);
            return count;
        }
    }
    /// <summary>
    /// Each header field is allocated up front, so its GetByte can be called before any value is
    /// set and then yields zero-filled fields.
    /// </summary>
    public class sAviInfo
    {
        public Stream avi_fp;				/* IO handle for writing	*/
        public Stream idx_fp;  				/* IO handle to the index file, or NULL */

        public AVIMAINHEADER avih = new AVIMAINHEADER();

        public AVISTREAMHEADER audio_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER video_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER txt_sh = new AVISTREAMHEADER();
        public WAVEFORMATEX ah = new WAVEFORMATEX();
        /// <summary>
        /// Two-byte array allocated with the object and zero-filled until written.
        /// </summary>
        public byte[] pcb_data = new byte[2];
        public BITMAPINFOHEAD vh = new BITMAPINFOHEAD();
        public TXTINFOHEADER th=new TXTINFOHEADER();

        public uint play_time;     /* lengths in frames */
        /// <summary>
        /// Separate counts for the video, audio and text streams, each starting at zero.
        /// </summary>
        public uint v_frame_count;
        public uint a_frame_count;
        public uint t_frame_count;

        public uint audio_codec;

        /// <summary>
        /// Kept apart from vh.biWidth and vh.biHeight; nothing here keeps the two pairs in step.
        /// </summary>
        public int Height;
        public int Width;
        public int Channel;

        /// <summary>
        /// File positions stored as int, so they reach offsets up to int.MaxValue, 2,147,483,647.
        /// </summary>
        public int DataEndPos;
        public int FileSize;
        public int JunkPos;

    }
}
