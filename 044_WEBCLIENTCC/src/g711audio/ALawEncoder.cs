/*
 * Encodes 16-bit PCM samples to 8-bit G.711 A-law bytes. The static constructor runs encode once
 * for each value from -32768 to 32767. It fills a 65536-entry table indexed by the sample's low 16
 * bits, and each public overload reads that table.
 */
using System;

namespace g711audio
{
    public class ALawEncoder
    {
        public const int MAX = 32767;

        private static Byte[] pcmToALawMap;

        static ALawEncoder()
        {
            pcmToALawMap = new Byte[0x10000];
            for (int pcm = Int16.MinValue; pcm <= MAX; pcm++)
                pcmToALawMap[pcm & 0xffff] = encode(pcm);
        }

        /// <summary>
        /// Example: pcm 1000 has no sign bit. The exponent loop stops at mask 0x200 with exponent
        /// 2, and the mantissa is (1000 &gt;&gt; 5) &amp; 0x0f = 15, giving 0x2F; the final XOR
        /// turns that into 0xFA. An input of -32768 negates to 32768 and is clipped to 32767.
        /// </summary>
        private static Byte encode(int pcm)
        {
            int sign = (pcm & 0x8000) >> 8;        // Save sign bit
            if (sign != 0)                        // Convert -PCM to PCM
                pcm = -pcm;
            if (pcm > MAX)                        // Clip value
                pcm = MAX;
            int exponent = 7;
            for (int expMask = 0x4000; (pcm & expMask) == 0 && exponent > 0; exponent--, expMask >>= 1)
            { }
            int mantissa = (pcm >> (exponent == 0 ? 4 : (exponent + 3))) & 0x0f;
            byte alaw = (Byte)(sign | exponent << 4 | mantissa);
            return (Byte)(alaw ^ 0xd5);                // toggle even bits
        }
        public static Byte ALawEncode(int pcm)
        {
            // Ints outside the 16-bit range keep only their low 16 bits, so 40000 reads the entry
            // built for -25536.
            return pcmToALawMap[pcm & 0xffff];
        }
        public static Byte ALawEncode(Int16 pcm)
        {
            return pcmToALawMap[pcm & 0xffff];
        }
        public static Byte[] ALawEncode(int[] data)
        {
            int len = data.Length;
            Byte[] au8alaw = new Byte[len];
            for (int i = 0; i < len; i++)
                au8alaw[i] = ALawEncode(data[i]);
            return au8alaw;
        }
        public static Byte[] ALawEncode(Int16[] data)
        {
            int len = data.Length;
            Byte[] au8alaw = new Byte[len];
            for (int i = 0; i < len; i++)
                au8alaw[i] = ALawEncode(data[i]);
            return au8alaw;
        }
        public static Byte[] ALawEncode(Byte[] data)
        {
            // Bytes are read as little-endian sample pairs, and a trailing odd byte is ignored. In
            // the overload below, target must hold at least data.Length / 2 bytes.
            int len = data.Length / 2;
            Byte[] au8alaw = new Byte[len];
            for (int i = 0; i < len; i++)
                au8alaw[i] = ALawEncode((data[2 * i + 1] << 8) | data[2 * i]);
            return au8alaw;
        }
        public static void ALawEncode(Byte[] data, Byte[] target)
        {
            int len = data.Length / 2;
            for (int i = 0; i < len; i++)
                target[i] = ALawEncode((data[2 * i + 1] << 8) | data[2 * i]);
        }
    }
}
