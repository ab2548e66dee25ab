/*
 * Builds fixed-size binary images of AVI container headers. Each header type holds public fields
 * and a GetByte method that copies them into a new byte array in declaration order, using
 * BitConverter and so the machine's byte order. The write position is a running insertLoc whose
 * step, copyLenth, is switched between 4 and 2 to match the width of the field just written. In
 * AVIMAINHEADER, WAVEFORMATEX and BITMAPINFOHEAD the last write ends on the buffer's final byte.
 * sAviInfo gathers two streams, counters, sizes and one instance of each header, so code holding
 * it can fill the fields and then call GetByte on each header.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.IO;
using System.Runtime.InteropServices;

namespace SETUP_UI.MediaManager
{
    /// <summary>
    /// The constants are static fields that are neither const nor readonly, so an assignment
    /// anywhere changes the value for every later reader.
    /// </summary>
    public class avilibe_h
    {
        public static int MAX_PATH = 260;
        /// <summary>
        /// Each AVIF_ value is a single distinct bit (0x10, 0x20, 0x100, 0x10000, 0x20000), so
        /// several can be OR-ed into one flags word and each tested alone with &amp;.
        /// </summary>
        public static uint AVIF_HASINDEX = 0x00000010;       // Index at end of file?
        public static uint AVIF_MUSTUSEINDEX = 0x00000020;
        public static uint AVIF_ISINTERLEAVED = 0x00000100;
        public static uint AVIF_WASCAPTUREFILE = 0x00010000;
        public static uint AVIF_COPYRIGHTED = 0x00020000;
        /// <summary>
        /// 1 * 1024 * 1024 evaluates to 1,048,576 bytes, held as an int.
        /// </summary>
        public static int MAX_FRAME_SIZE = (1 * 1024 * 1024);       //최대 프레임 크기 1MB
    }

    /// <summary>
    /// Sixteen 32-bit values, the twelve named uints plus the four in dwReserved, which GetByte
    /// packs into exactly 64 bytes.
    /// </summary>
    public class AVIMAINHEADER
    {
        public uint fcc;            // must be 'avih'
        public uint cb;             // size of AVIMAINHEADER
        public uint dwMicroSecPerFrame; // frame display rate (or 0L)
        public uint dwMaxBytesPerSec;   // max. transfer rate
        public uint dwPaddingGranularity;           // pad to multiples of this size;
        public uint dwFlags;          // the ever-present flags
        public uint dwTotalFrames; // # frames in file
        public uint dwInitialFrames;
        public uint dwStreams;
        public uint dwSuggestedBufferSize;

        public uint dwWidth;
        public uint dwHeight;
        /// <summary>
        /// GetByte reads dwReserved[0] through [3], so replacing this array with one shorter than
        /// four elements makes it throw IndexOutOfRangeException, and any elements past the fourth
        /// are not written.
        /// </summary>
        public uint[] dwReserved=new uint[4];

        /// <summary>
        /// Writes fcc at 0 and then steps insertLoc by 4 before every later field: cb at 4, dwFlags
        /// at 20, dwWidth at 40, dwHeight at 44 and dwReserved[3] at 60, ending on byte 63. Adding
        /// a field needs a larger buffer, because Array.Copy throws ArgumentException when a copy
        /// would run past the end.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] buffer = new byte[64];
            byte[] temp;

            int insertLoc = 0;
            int copyLenth = 4;
            temp = BitConverter.GetBytes(this.fcc);
            Array.Copy(temp, 0, buffer, 0, (int)temp.Length);
            temp = BitConverter.GetBytes(this.cb);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwMicroSecPerFrame);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwMaxBytesPerSec);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwPaddingGranularity);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwFlags);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwTotalFrames);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwInitialFrames);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwStreams);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwSuggestedBufferSize);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwWidth);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwHeight);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwReserved[0]);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwReserved[1]);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwReserved[2]);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwReserved[3]);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            return buffer;
        }
    }

    /// <summary>
    /// Mixes 4-byte and 2-byte fields, so its GetByte changes copyLenth exactly where the field
    /// width changes instead of stepping by a constant.
    /// </summary>
    public class AVISTREAMHEADER
    {
        public uint fcc;            // must be 'strh'
        public uint cb;             // size of this structure
        public uint fccType;        // stream type codec
        public uint fccHandler;
        public uint dwFlags;
        public ushort wPriority;
        public ushort wLanguage;
        public uint dwInitialFrames;
        public uint dwScale;
        public uint dwRate; // dwRate / dwScale == samples/second
        public uint dwStart;
        public uint dwLength; // In units above...
        public uint dwSuggestedBufferSize;
        public uint dwQuality;
        public uint dwSampleSize;
        public rcFrame rcFrame;

        public byte[] GetByte()
        {
            // The buffer is 64 bytes; the last write (rcFrame.bottom) fills 62..63.
            byte[] buffer = new byte[64];
            byte[] temp;
            int insertLoc = 0;
            int copyLenth = 4;
            temp = BitConverter.GetBytes(this.fcc);
            Array.Copy(temp, 0, buffer, 0, (int)temp.Length);
            temp = BitConverter.GetBytes(this.cb);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.fccType);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.fccHandler);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwFlags);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            // Each step adds the width of the field just written: wPriority lands at 20 after the
            // four bytes of dwFlags, wLanguage at 22 and dwInitialFrames at 24.
            temp = BitConverter.GetBytes(this.wPriority);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            // copyLenth becomes 2 only after wPriority is placed, because the next step has to
            // skip a 2-byte field; it returns to 4 after dwInitialFrames is placed, so dwScale
            // lands at 28.
            copyLenth = 2;
            temp = BitConverter.GetBytes(this.wLanguage);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwInitialFrames);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            copyLenth = 4;
            temp = BitConverter.GetBytes(this.dwScale);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwRate);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwStart);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            // Continuing in steps of 4: dwRate at 32, dwStart at 36, dwLength at 40,
            // dwSuggestedBufferSize at 44, dwQuality at 48 and dwSampleSize at 52.
            temp = BitConverter.GetBytes(this.dwLength);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwSuggestedBufferSize);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwQuality);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.dwSampleSize);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.rcFrame.left);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            // The rcFrame fields are two-byte shorts: left at 56, then steps of 2 up to bottom at 62.
            copyLenth = 2;
            temp = BitConverter.GetBytes(this.rcFrame.top);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.rcFrame.right);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.rcFrame.bottom);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);


            return buffer;
        }

    }

    /// <summary>
    /// Five 2-byte fields and two 4-byte fields, which GetByte serializes into 18 bytes.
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
        /// Traced offsets: wFormatTag 0, nChannels 2, nSamplesPerSec 4, nAvgBytesPerSec 8,
        /// nBlockAlign 12, wBitsPerSample 14 and cbSize 16, so the last write fills bytes 16 and 17
        /// of the 18-byte buffer.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] buffer = new byte[18];
            byte[] temp;

            int insertLoc = 0;
            int copyLenth = 2;
            temp = BitConverter.GetBytes(this.wFormatTag);
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.nChannels);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.nSamplesPerSec);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            // The step switches to 4 only after nSamplesPerSec has been placed, because the next
            // offset must skip that 4-byte field; the switch back to 2 follows nBlockAlign for the
            // same reason.
            copyLenth = 4;
            temp = BitConverter.GetBytes(this.nAvgBytesPerSec);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.nBlockAlign);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            copyLenth = 2;
            temp = BitConverter.GetBytes(this.wBitsPerSample);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.cbSize);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            return buffer;
        }
    }

    /// <summary>
    /// Nine 4-byte fields and two 2-byte fields, 40 bytes in all.
    /// </summary>
    public class BITMAPINFOHEAD
    {
        public uint biSize;
        public int biWidth;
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
        /// Traced offsets: biSize 0, biWidth 4, biHeight 8, biPlanes 12, biBitCount 14,
        /// biCompression 16, biSizeImage 20, then 24, 28, 32 and 36 for the last four fields.
        /// biWidth, biHeight and the two per-meter fields are signed ints, so BitConverter writes
        /// negative values in two's complement.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] buffer = new byte[40];
            byte[] temp;

            int insertLoc = 0;
            int copyLenth = 4;
            temp = BitConverter.GetBytes(this.biSize);
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biWidth);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biHeight);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);

            temp = BitConverter.GetBytes(this.biPlanes);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            copyLenth = 2;
            temp = BitConverter.GetBytes(this.biBitCount);
            insertLoc +=copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biCompression);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            copyLenth = 4;
            temp = BitConverter.GetBytes(this.biSizeImage);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biXPelsPerMeter);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biYPelsPerMeter);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biClrUsed);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            temp = BitConverter.GetBytes(this.biClrImportant);
            insertLoc += copyLenth;
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);
            return buffer;
        }

    }
 
    /// <summary>
    /// Unlike the other headers this is a struct, so assigning it copies DataSize, and sAviInfo.th
    /// holds its own value rather than a reference.
    /// </summary>
    public struct TXTINFOHEADER
    {
        public ulong DataSize; //텍스트의 길이

        /// <summary>
        /// Only the 8 bytes of DataSize are written, at offsets 0 to 7; bytes 8 to 39 of the
        /// 40-byte result stay zero because new arrays start zero-filled.
        /// </summary>
        public byte[] GetByte()
        {
            byte[] buffer = new byte[40];
            byte[] temp;
            int insertLoc = 0;

            temp = BitConverter.GetBytes(this.DataSize);
            Array.Copy(temp, 0, buffer, insertLoc, (int)temp.Length);

            return buffer;
        }
    }
   
    /// <summary>
    /// Bundles per-file state: two Stream handles that start null, frame counters, dimensions, file
    /// positions and one instance of each header. The header objects are created with the instance,
    /// so they are non-null until reassigned; this class opens and disposes no stream itself.
    /// </summary>
    public class sAviInfo
    {
        public Stream avi_fp = null;
        public Stream idx_fp = null;

        public uint play_time;                        // 녹화시간이 몇십만년인경우 유령메모리가 만들어짐.
        public uint v_frame_count;
        public uint a_frame_count;
        public uint t_frame_count;
        public uint audio_codec;

        public int Height;
        public int Width;
        public int Channel;

        /// <summary>
        /// DataEndPos, FileSize and JunkPos are ints, so they hold values only up to int.MaxValue,
        /// 2,147,483,647.
        /// </summary>
        public int DataEndPos;
        public int FileSize;
        public int JunkPos;

        public AVIMAINHEADER avih = new AVIMAINHEADER();

        public AVISTREAMHEADER audio_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER video_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER txt_sh = new AVISTREAMHEADER();

        public WAVEFORMATEX ah = new WAVEFORMATEX();

        public byte[] pcb_data = new byte[2];

        public BITMAPINFOHEAD vh = new BITMAPINFOHEAD();

        public TXTINFOHEADER th = new TXTINFOHEADER();
    }
}
