namespace g711audio
{
    /// <summary>
    /// Converts signed 16-bit linear PCM to 8-bit A-law through a 65536-entry table filled once by
    /// the static constructor.
    /// </summary>
    public class ALawEncoder
    {
        /**
	     * Maximum ALaw value
	     */
	    public const int MAX = 0x7fff;


	    /**
	     * array that maps PCM to ALaw
	     */
	    static byte[] pcmToALawMap;


	    /**
	     * static initializer builds the translation table
	     */
	    static ALawEncoder()
	    {
		    // One entry per 16-bit pattern; pcm & 0xffff turns -32768..32767 into 0..65535, so -1
		    // lands at 65535.
		    pcmToALawMap = new byte[65536];
		    for ( int pcm = -32768; pcm <= MAX; pcm ++ )
		    {
			    pcmToALawMap[pcm & 0xffff] = encode( pcm );
		    }
	    }



	    /**	
	     * encode a linear sample to ALaw
	     */
	    private static byte encode( int pcm )
	    {
		    // Bit 15 set gives mask 0x80, the A-law sign bit; the sample is then made positive.
		    int mask = (pcm & 0x8000 ) >> 8;
		    if ( mask != 0 )
			    pcm = -pcm;
    		
		    // Negating -32768 gives 32768, which is clamped to 0x7fff.
		    if ( pcm > MAX )
			    pcm = MAX;
    		
		    int exp = 7;
		    // Finds the highest set bit from bit 14 down; exp ends at 0 for values below 0x100.
		    for ( int expMask = 0x4000; (pcm & expMask) == 0 && exp > 0; exp--, expMask >>= 1 )
                { }

            // Example: pcm 0x1000 gives exp 5, shift 8, mantissa 0; alaw is 0x50 before the
            // even-bit inversion.
            int mant = (pcm >> ((exp == 0) ? 4 : (exp + 3))) & 0x0f;
		    byte alaw = (byte)( mask | (exp << 4) | mant );
                        
            // XOR with 0xD5 inverts the even bits as G.711 A-law requires, and sets the sign bit
            // for positive input.
            return (byte)(alaw ^ 0xD5);
	    }




	    /**
	     * encode a single 16-bit PCM sample to ALaw
         * @param pcm The input PCM sample.
         * @return the corresponding 8-bit Alaw value.
	     */
	    public static byte ALawEncode( int pcm )
	    {
		    // Only the low 16 bits are used, so ints outside the 16-bit range wrap rather than
		    // clamp.
		    return pcmToALawMap[pcm & 0xffff];
	    }

        /**
         * encodes a single 16-bit PCM sample to ALaw.
         * @param pcm the 16-bit signed PCM value.
         * @return the encoded 8-bit ALaw value.
         */
        public static byte ALawEncode(short pcm)
        {
            return pcmToALawMap[pcm & 0xffff];
        }

	    /**
	     * encode an array of 16-bit PCM values to ALaw
         * @param data the data to encode.
         * @return an array of the encoded samples.
	     */
	    public static byte[] ALawEncode( int[] data )
	    {
		    int size = data.Length;
		    byte[] rtn = new byte[size];
    		
		    for ( int i=0; i<size; i++ )
		    {
			    rtn[i] = ALawEncode( data[i] );
		    }
		    return rtn;
	    }

        /**
         * Encodes an array of 16-bit PCM values to ALAW.
         * @param data The input data.
         * @return An array of bytes containing the encoded data.
         */
        public static byte[] ALawEncode(short[] data)
        {
            int size = data.Length;
            byte[] rtn = new byte[size];

            for (int i = 0; i < size; i++)
            {
                rtn[i] = ALawEncode(data[i]);
            }
            return rtn;
        }

        /**
         * Encodes an array of 16-bit PCM values stored in a byte-array. 
         * @param data An input data array.
         * @return They encoded data.
         */
        public static byte[] ALawEncode(byte[] data)
        {
            int size = data.Length / 2;
            byte[] rtn = new byte[size];

            for (int i = 0; i < size; i++)
            {
                // Bytes are read little-endian, low byte first; with an odd length the last byte
                // is ignored.
                rtn[i] = ALawEncode((data[(2 * i) + 1] << 8) | (data[2 * i]));
            }
            return rtn;
        }

        /**
         * Encodes an aray of 16-bit PCM values stored in a byte-array, placing the Alaw
         * values into an output byte-array. This is the most efficient of the
         * methods.
         * @param data An input data array
         * @param target An empty array of large enough size (ie data.length/2) in which to place the encoded data.
         */
        public static void ALawEncode(byte[] data, byte[] target)
        {
            // target must hold at least data.Length / 2 bytes; it is written in place and no array
            // is allocated.
            int size = data.Length / 2;

            for (int i = 0; i < size; i++)
            {
                target[i] = ALawEncode((data[(2 * i) + 1] << 8) | (data[2 * i]));
            }
        }
    }
}
