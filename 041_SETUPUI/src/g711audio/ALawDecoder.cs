using System;

namespace g711audio
{
    public static class ALawDecoder
    {
        private static Int16[] aLawToPcmMap;

        /// <summary>
        /// Static Constructor that pre-calculates all possible aLaw to PCM values (they're only 8bits) for faster lookup speed.
        /// </summary>
        static ALawDecoder()
        {
            // Every byte value has an entry, so indexing this table with any byte can never go out
            // of range.
            aLawToPcmMap = new Int16[256];
            for (int i = 0; i < 256; i++)
            {
                aLawToPcmMap[i] = Decode((byte)i);
            }
        }

        /// <summary>
        /// Decodes an a-law encoded value to it's corresponding PCM value
        /// </summary>
        private static Int16 Decode(byte alaw)
        {
            // XOR with 0xD5 undoes the alternate-bit and sign inversion of G.711 A-law, so 0xD5
            // decodes to the smallest positive step.
            alaw ^= 0xD5;

            int sign = alaw & 0x80;
            int exponent = (alaw & 0x70) >> 4;
            int mantissa = alaw & 0x0F;

            // The four mantissa bits become bits 4 to 7, and the +8 places the result at the
            // middle of its quantization step.
            mantissa <<= 4;
            mantissa += 8;

            // Segments above zero carry an implied leading bit that the encoder dropped.
            if (exponent != 0)
            {
                mantissa += 0x100; 
            }

            // Segments 0 and 1 share the same step size, so shifting starts only at segment 2. At
            // the top, exponent 7 and mantissa 15 give (240 + 8 + 256) << 6 = 32256, which still
            // fits in Int16.
            if (exponent > 1)
            {
                mantissa <<= exponent - 1;
            }

            // After the XOR, a cleared bit 7 means a positive sample.
            return (Int16)(sign == 0 ? mantissa : -mantissa);
        }

        /// <summary>
        /// Converts A-Law values to PCM values
        /// </summary>
        public static Int16 ALawDecode(byte alaw)
        {
            return aLawToPcmMap[alaw];
        }

        /// <summary>
        /// Converts a block of A-Law data to PCM values.
        /// </summary>
        /// <param name="data">A-Law data to convert</param>
        /// <returns>An array of PCM data</returns>
        public static Int16[] ALawDecode(byte[] data)
        {
            //Convert the byte[] into a short[] by applying the A-Law compression mapping
            int length = data.Length;
            Int16[] decoded = new Int16[length];
            for (int i = 0; i < length; i++)
            {
                decoded[i] = aLawToPcmMap[data[i]];
            }

            return decoded;
        }

        /// <summary>
        /// Converts a block of A-Law data and extracts PCM values into a preallocated array.
        /// In performance critical operations where arrays can be preallocated, this is much faster than dynamic allocation.
        /// </summary>
        /// <param name="data">A-Law data to convert</param>
        /// <param name="decoded">PCM Output data</param>
        public static void ALawDecode(byte[] data, out Int16[] decoded)
        {
            //Convert the byte[] into a short[] by applying the A-Law compression mapping
            int length = data.Length;
            // A new array is always allocated here, so any array the caller passes in is
            // discarded.
            decoded = new Int16[length];
            for (int i = 0; i < length; i++)
            {
                decoded[i] = aLawToPcmMap[data[i]];
            }
        }

        /// <summary>
        /// Converts a block of A-Law data and extracts PCM values into a preallocated array.
        /// In performance critical operations where arrays can be preallocated, this is much faster than dynamic allocation.
        /// This method actually returns PCM data in a raw byte[] form in the same format as a 16bit Wav file.
        /// </summary>
        /// <param name="data">A-Law data to convert</param>
        /// <param name="decoded">PCM Output data</param>
        public static void ALawDecode(byte[] data, out byte[] decoded)
        {
            //Convert the byte[] into a short[] by applying the A-Law compression mapping
            int length = data.Length;
            decoded = new byte[length * 2];
            for (int i = 0; i < length; i++)
            {
                decoded[2 * i] = (byte)(aLawToPcmMap[data[i]] & 0xFF);
                // The low byte comes before the high byte, which is the little-endian sample order
                // of a 16-bit WAV file. The output is always twice the input length.
                decoded[2 * i + 1] = (byte)(aLawToPcmMap[data[i]] >> 8);
            }
        }
    }
}
