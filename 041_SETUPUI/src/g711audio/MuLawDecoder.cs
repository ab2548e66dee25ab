/*
 * Decodes G.711 mu-law bytes into 16-bit PCM: the static constructor fills a 256-entry table with
 * decode results once, and the public overloads look input bytes up in it, returning one sample, a
 * short array, or a little-endian byte array twice the input length.
 */
namespace g711audio
{
    /// <summary>
    /// MuLaw Codec Class
    /// </summary>
    public static class MuLawDecoder
    {
        private static short[] muLawToPcmMap;
        static MuLawDecoder()
        {
            muLawToPcmMap = new short[256];

            for (byte i = 0; i < 0xFF; i++)
            {
                muLawToPcmMap[i] = decode(i);
            }
        }

        /// <summary>
        /// Inverts the bits, splits out the sign, 3-bit exponent and 4-bit mantissa, rebuilds the
        /// magnitude and removes the 0x84 bias; for input 0x00 the inverted byte 0xFF gives
        /// exponent 7 and data 15, so ((31&lt;&lt;1)+1)&lt;&lt;9 = 32256, minus 132 is 32124,
        /// negated to -32124.
        /// </summary>
        private static short decode(byte mulaw)
        {
            mulaw = (byte)~mulaw;
            int sign = (mulaw & 0x80);
            int exponent = (mulaw & 0x70) >> 4;
            int data = mulaw & 0x0F;

            data |= 0x10;
            data <<= 1;
            data += 1;
            data <<= exponent + 2;
            data -= 0x84;

            return (short)(sign == 0 ? data : -data);
        }

        public static short MuLawDecode(byte mulaw)
        {
            return muLawToPcmMap[mulaw];
        }

        public static short[] MuLawDecode(byte[] data)
        {
            int size = data.Length;
            short[] ret = new short[size];

            for (int i = 0; i < size; i++)
            {
                ret[i] = muLawToPcmMap[data[i]];
            }
            return ret;
        }

        public static void MuLawDecode(byte[] data, out short[] decoded)
        {
            int size = data.Length;
            decoded = new short[size];

            for (int i = 0; i < size; i++)
            {
                decoded[i] = muLawToPcmMap[data[i]];
            }
        }

        public static void MuLawDecode(byte[] data, out byte[] decoded)
        {
            int size = data.Length;
            decoded = new byte[2 * size];
            for (int i = 0; i < size; i++)
            {
                decoded[2 * i] = (byte)(muLawToPcmMap[data[i]] & 0xFF);
                decoded[2 * i + 1] = (byte)(muLawToPcmMap[data[i]] >> 8);
            }
        }
    }
}
