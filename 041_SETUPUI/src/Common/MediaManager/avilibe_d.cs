/*
 * Models AVI container headers (main header, stream header, WAVEFORMATEX audio format, bitmap info
 * header) plus a text header, and packs each one into a fixed-size byte array with GetByte. Each
 * GetByte moves a running offset and copies one field at a time into it with BitConverter, so the
 * byte layout comes from the order and step sizes in the method, not from the field declarations.
 * sAviInfo gathers one instance of every header with two stream handles and counters, and
 * avilibe_h supplies shared constants such as the AVI flag bits and MAX_FRAME_SIZE.
 */
using System;
using System.Text;
using SETUP_UI.Common.Enums;
using System.Windows.Resources;
using System.Windows;

namespace SETUP_UI.Common.MediaManager
{
    public class avilibe_h
    {
        public static int MAX_PATH = 260;

        /// <summary>
        /// Each flag is a single distinct bit, so several can be combined with | into
        /// AVIMAINHEADER.dwFlags and tested with &amp;.
        /// </summary>
        public static uint AVIF_HASINDEX = 0x00000010; // Index at end of file?  
        public static uint AVIF_MUSTUSEINDEX = 0x00000020;  
        public static uint AVIF_ISINTERLEAVED = 0x00000100;  
        public static uint AVIF_WASCAPTUREFILE = 0x00010000;  
        public static uint AVIF_COPYRIGHTED = 0x00020000;
        /// <summary>
        /// 1048576 is 1024 × 1024.
        /// </summary>
        public static int MAX_FRAME_SIZE = 1048576;
    }

    /// <summary>
    /// Sixteen 32-bit values in all, which is why GetByte fills exactly 64 bytes.
    /// </summary>
    public class AVIMAINHEADER
    {
        public uint fcc;
        public uint cb;

        public uint dwMicroSecPerFrame;
        public uint dwMaxBytesPerSec;

        public uint dwPaddingGranularity;
        public uint dwFlags;

        public uint dwTotalFrames;
        public uint dwInitialFrames;

        public uint dwStreams;
        public uint dwSuggestedBufferSize;

        public uint dwWidth;
        public uint dwHeight;
        
        /// <summary>
        /// GetByte reads indexes 0 to 3, so this array must keep at least four elements; a shorter
        /// array assigned here makes GetByte throw.
        /// </summary>
        public uint[] dwReserved = new uint[4];

        public byte[] GetByte()
        {
            // The offsets step by 4: fcc at 0, cb at 4, dwMicroSecPerFrame at 8, up to dwHeight at
            // 44, and dwReserved[0..3] at 48, 52, 56 and 60, ending exactly at 64. BitConverter
            // emits the host's byte order, which is little-endian on x86 and x64 and matches the
            // AVI format.
            byte[] ret = new byte[64];
            byte[] convVal;
            int stPos = 0;
            int ValueSize = 4;

            convVal = BitConverter.GetBytes(fcc);
            Array.Copy(convVal, 0, ret, 0, convVal.Length);
            convVal = BitConverter.GetBytes(cb);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwMicroSecPerFrame);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwMaxBytesPerSec);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwPaddingGranularity);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwFlags);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwTotalFrames);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwInitialFrames);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwStreams);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwSuggestedBufferSize);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwWidth);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwHeight);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwReserved[0]);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwReserved[1]);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwReserved[2]);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwReserved[3]);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);

            return ret;
        }

    }

    public class AVISTREAMHEADER
    {
        public uint fcc;
        public uint cb; 
        public uint fccType;
        public uint fccHandler;
        public uint dwFlags;
        /// <summary>
        /// The two ushort fields take 2 bytes each in GetByte, which is why the offset steps around
        /// them shrink to 2.
        /// </summary>
        public ushort wPriority;
        public ushort wLanguage;
        public uint dwInitialFrames;
        public uint dwScale;
        /// <summary>
        /// For example, dwRate 30000 with dwScale 1001 gives about 29.97.
        /// </summary>
        public uint dwRate; /* dwRate / dwScale == samples/second */ 
        public uint dwStart;
        public uint dwLength;
        public uint dwSuggestedBufferSize;
        public uint dwQuality;
        public uint dwSampleSize;
        public rcFrame rcFrame;

        public byte[] GetByte()
        {
            // Traced offsets: fcc 0, cb 4, fccType 8, fccHandler 12, dwFlags 16, wPriority 20,
            // wLanguage 22, dwInitialFrames 24, dwScale 28, dwRate 32, dwStart 36, dwLength 40,
            // dwSuggestedBufferSize 44, dwQuality 48, dwSampleSize 52, then the rcFrame values at
            // 56, 58, 60 and 62.
            byte[] ret = new byte[64];

            byte[] convVal;
            int stPos = 0;
            // stPos is advanced by the size of the value just written before the next copy, so
            // inserting or widening a field means changing the step that follows it and every
            // offset after it.
            int ValueSize = 4;

            convVal = BitConverter.GetBytes(fcc);
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(cb);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(fccType);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(fccHandler);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwFlags);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(wPriority);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(wLanguage);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwInitialFrames);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwScale);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwRate);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwStart);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwLength);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwSuggestedBufferSize);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwQuality);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(dwSampleSize);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(rcFrame.left);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(rcFrame.top);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(rcFrame.right);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(rcFrame.bottom);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);

            return ret;
        }

    }

    public class WAVEFORMATEX
    {
        public ushort wFormatTag;
        public ushort nChannels;
        public uint nSamplesPerSec;
        public uint nAvgBytesPerSec;
        public ushort nBlockAlign;
        public ushort wBitsPerSample;
        public ushort cbSize;

        public byte[] GetByte()
        {
            // 18 bytes: wFormatTag 0, nChannels 2, nSamplesPerSec 4, nAvgBytesPerSec 8,
            // nBlockAlign 12, wBitsPerSample 14, cbSize 16. ValueSize is 2 here, and the steps
            // after the two uint fields are written as 4.
            byte[] ret = new byte[18];

            byte[] convVal;
            int stPos = 0;
            int ValueSize = 2;

            convVal = BitConverter.GetBytes(wFormatTag);
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(nChannels);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(nSamplesPerSec);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(nAvgBytesPerSec);
            stPos += 4;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(nBlockAlign);
            stPos += 4;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(wBitsPerSample);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(cbSize);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            
            return ret;
        }

    }

    public class BITMAPINFOHEAD
    {
        public uint biSize;
        public int biWidth;
        /// <summary>
        /// Signed, so a negative value is written in two's complement by GetByte.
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

        public byte[] GetByte()
        {
            // 40 bytes: biSize 0, biWidth 4, biHeight 8, biPlanes 12, biBitCount 14, biCompression
            // 16, biSizeImage 20, biXPelsPerMeter 24, biYPelsPerMeter 28, biClrUsed 32,
            // biClrImportant 36. GetByte does not set biSize itself; it writes whatever value the
            // field holds.
            byte[] ret = new byte[40];
            byte[] convVal;
            int stPos = 0;
            int ValueSize = 4;

            convVal = BitConverter.GetBytes(biSize);
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biWidth);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biHeight);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biPlanes);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biBitCount);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biCompression);
            stPos += 2;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biSizeImage);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biXPelsPerMeter);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biYPelsPerMeter);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biClrUsed);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            convVal = BitConverter.GetBytes(biClrImportant);
            stPos += ValueSize;
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);

            return ret;
        }
    }

    /// <summary>
    /// A struct, unlike the other headers, so copies are independent values and sAviInfo.th starts
    /// as a zeroed value rather than a reference.
    /// </summary>
    public struct TXTINFOHEADER
    {
        public ulong DataSize;

        public byte[] GetByte()
        {
            // Only the first 8 bytes carry DataSize; bytes 8 to 39 stay zero, so the result is 40
            // bytes whatever DataSize holds.
            byte[] ret = new byte[40];
            byte[] convVal;
            int stPos = 0;

            convVal = BitConverter.GetBytes(DataSize);
            Array.Copy(convVal, 0, ret, stPos, convVal.Length);
            
            return ret;
        }

     }

    /// <summary>
    /// Every header is created up front, so the header fields start non-null and zeroed; the two
    /// streams start null, and nothing in this class opens or closes them.
    /// </summary>
    public class sAviInfo
    {
        public AVIMAINHEADER avih = new AVIMAINHEADER();
        public AVISTREAMHEADER audio_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER video_sh = new AVISTREAMHEADER();
        public AVISTREAMHEADER txt_sh = new AVISTREAMHEADER();
        public WAVEFORMATEX ah = new WAVEFORMATEX(); 
        public byte[] pcb_data = new byte[2];
        public BITMAPINFOHEAD vh = new BITMAPINFOHEAD();
        public TXTINFOHEADER th = new TXTINFOHEADER();

        public System.IO.Stream avi_fp;
        public System.IO.Stream idx_fp;

        public uint play_time;
        public uint v_frame_count;
        public uint a_frame_count;
        public uint t_frame_count;
        public uint audio_codec;
        public int Height, Width, Channel;
        public int DataEndPos;
        public int FileSize;
        public int JunkPos;
    }
}
