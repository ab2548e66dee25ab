/*
 * Decodes G.711 A-law bytes to 16-bit PCM through a 256-entry table built once in the static
 * constructor; every public overload only looks bytes up in that table.
 */
namespace g711audio
{
    /// <summary>
    /// G.711 A-law 데이터를 16비트 PCM으로 변환
    /// </summary>
    public static class ALawDecoder
    {
        private static short[] aLawToPcmMap;

        static ALawDecoder()
        {
            aLawToPcmMap = new short[256];
            for (int i = 0; i < 256; i++)
            {
                aLawToPcmMap[i] = decode((byte)i);
            }
        }

        private static short decode(byte alaw)
        {
            // Worked case: a byte that becomes 0x00 after this XOR has sign 0, exponent 0 and data
            // 0, giving 0+8 = 8; one that becomes 0x7F gives ((15<<4)+8+256)<<6 = 32256, the
            // largest magnitude.
            alaw ^= 0xD5;
            int sign = alaw & 0x80;
            int exponent = (alaw & 0x70) >> 4;
            int data = alaw & 0x0F;
            data <<= 4;
            data += 8;
            if (exponent != 0)
            {
                data += 0x100;
            }
            if (exponent > 1)
            {
                data <<= exponent - 1;
            }
            return (short)(sign == 0 ? data : -data);
        }

        public static short ALawDecode(byte alaw)
        {
            return aLawToPcmMap[alaw];
        }

        public static short[] ALawDecode(byte[] data)
        {
            int size = data.Length;
            short[] decoded = new short[size];
            for (int i = 0; i < size; i++)
            {
                decoded[i] = aLawToPcmMap[data[i]];
            }
            return decoded;
        }

        public static void ALawDecode(byte[] data, out short[] decoded)
        {
            int size = data.Length;
            decoded = new short[size];
            for (int i = 0; i < size; i++)
            {
                decoded[i] = aLawToPcmMap[data[i]];
            }
        }

        public static void ALawDecode(byte[] data, out byte[] decoded)
        {
            int size = data.Length;
            decoded = new byte[size * 2];
            for (int i = 0; i < size; i++)
            {
                // Writes each sample little-endian, low byte first, into an array twice the input
                // length; -8 becomes 0xF8 then 0xFF.
                decoded[2 * i] = (byte)(aLawToPcmMap[data[i]] & 0xFF);
                decoded[2 * i + 1] = (byte)(aLawToPcmMap[data[i]] >> 8);
            }
        }
    }
}
