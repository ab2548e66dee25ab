/*
 * Decodes IMA ADPCM audio into 16-bit PCM samples. ADPCM_IMADecode splits the input into fixed
 * blocks of 256 bytes per channel and reads each block's header, a little-endian starting sample
 * and a step index. It then hands the block to Decode_adpcm, which expands each 4-bit code into
 * one sample and writes the final prediction and step index back into the static state. The
 * samples of all blocks are concatenated into the returned byte array. The channel count is static
 * and is set through ChangeAudioSetting before decoding.
 */
using System;

namespace AudioCodec
{    
    public static class ADPCM_IMA_Decoder
    {
       private const short constMinSampleValue = short.MinValue;
       private const short constMaxSampleValue = short.MaxValue;
       private const short constMinSSTIdx = 0;
       /// <summary>
       /// 88 is the last index into anStepSizeTable, which has 89 entries; Decode_adpcm clamps the
       /// step index to this range with the literals 0 and 88.
       /// </summary>
       private const short constMaxSSTIdx = 88;
       private const int BPS_ADPCM=4;//bits per sample

       /// <summary>
       /// Step sizes indexed by the step index: index 0 gives 7 and index 88 gives 32767, and each
       /// code's difference is built from the entry at the current index.
       /// </summary>
       static short[] anStepSizeTable=
	         { 
		      7,     8,     9,    10,    11,    12,    13,    14, 
		     16,    17,    19,    21,    23,    25,    28,    31, 
		     34,    37,    41,    45,    50,    55,    60,    66, 
		     73,    80,    88,    97,   107,   118,   130,   143, 
		    157,   173,   190,   209,   230,   253,   279,   307, 
		    337,   371,   408,   449,   494,   544,   598,   658, 
		    724,   796,   876,   963,  1060,  1166,  1282,  1411, 
		   1552,  1707,  1878,  2066,  2272,  2499,  2749,  3024, 
		   3327,  3660,  4026,  4428,  4871,  5358,  5894,  6484, 
		   7132,  7845,  8630,  9493, 10442, 11487, 12635, 13899, 
		  15289, 16818, 18500, 20350, 22385, 24623, 27086, 29794, 
		  32767
	    }; 

        /// <summary>
        /// Change of step index for each 4-bit code. The upper eight entries repeat the lower
        /// eight, so the sign bit (8) never affects the change: magnitudes 0–3 step down by one,
        /// and 4–7 step up by 2, 4, 6 or 8.
        /// </summary>
        static short[] anIndexAdjustTable = 
            { 
            -1, -1, -1, -1, 2, 4, 6, 8, 
		    -1, -1, -1, -1, 2, 4, 6, 8
            
            };

        /// <summary>
        /// Running decoder state: the last decoded sample and the current index into
        /// anStepSizeTable.
        /// </summary>
        private struct IMA_STATE
        {
            public short stepIndex;
            public short prediction;
        };

        /// <summary>
        /// Both fields are static, so every caller shares one decoder state and one channel
        /// setting.
        /// </summary>
        static IMA_STATE m_sIMAState;
        static int m_nAudioChannel = 1; 

        private static void Clear()
        {
            m_sIMAState.stepIndex = 0;
            m_sIMAState.prediction = 0;
        }

        /// <summary>
        /// ADPCM_IMADecode copies and decodes blocks only when this value is 1; any other value
        /// yields an empty result, and 0 makes its block arithmetic divide by zero.
        /// </summary>
        public static void ChangeAudioSetting(int nAudioChannel)
        {
            m_nAudioChannel = nAudioChannel;
        }

        public static void ADPCM_IMADecode(byte[] pFrameData , out byte[] decoded)
        {
            int len = (int)pFrameData.Length;
            // Allows 4 output bytes per input byte; a 256-byte mono block yields 1010 bytes, so
            // this buffer is large enough.
            byte[] adpcmOutputBuf = new byte[len * BPS_ADPCM];            
            Clear();
            int nLenOfAudioBlock = 256 * m_nAudioChannel;
            // For mono, a block of 256 bytes has 4 header bytes and 252 data bytes. Those hold 504
            // codes, and adding the header sample gives 505 samples.
            int nSampleCountOfADecodePackge = (nLenOfAudioBlock - 4 * m_nAudioChannel) * 8 / (4 * m_nAudioChannel) + 1;

            byte[] byteOfPacket = new byte[nLenOfAudioBlock/m_nAudioChannel];
            short[] adpcmOutputOfOnePackge = new short[nSampleCountOfADecodePackge];

            int nOffSetOftemp = 0;
            // Only whole blocks are decoded, and trailing bytes shorter than a block are ignored;
            // for example, 600 bytes give 2 blocks.
            int nadpcm_re_size1 = (int)pFrameData.Length / nLenOfAudioBlock;
            int adpcmOuputSizeOfPackge = 0;
            int adpcmOuputSize = 0;
            int nSampleCountOfPackge = 0;
            
            for (int i = 0; i < nadpcm_re_size1; i++)
            {
                //音频只使用mono那取左声道的头2个byte是sample头3个Byte是step index
                if (m_nAudioChannel == 1)
                {                    
                    Buffer.BlockCopy(pFrameData, i * nLenOfAudioBlock, byteOfPacket, 0, nLenOfAudioBlock);
                    adpcmOuputSizeOfPackge = nLenOfAudioBlock;
                    nSampleCountOfPackge = nSampleCountOfADecodePackge * adpcmOuputSizeOfPackge / nLenOfAudioBlock;
                }
                
                //byteOfPacket[0] 與byteOfPacket 互換
                adpcmOutputOfOnePackge[0] = (short)((byteOfPacket[1]<<8)+ byteOfPacket[0]);                
                m_sIMAState.prediction = adpcmOutputOfOnePackge[0];
                // Byte 2 seeds the step index for each block, so a block does not depend on the
                // previous block's end state. Byte 3 is skipped because Decode_adpcm starts
                // reading at index 4.
                m_sIMAState.stepIndex = byteOfPacket[2];
                
                // Passes one less than the sample count because outdata[0] already holds the
                // header sample, and Decode_adpcm writes from index 1 on.
                Decode_adpcm(byteOfPacket, adpcmOutputOfOnePackge, (nSampleCountOfPackge - 1) , ref m_sIMAState);
                   
                // Two bytes per 16-bit sample, so 505 samples give 1010 bytes; Buffer.BlockCopy
                // copies the shorts in the platform's native byte order.
                adpcmOuputSize=(nSampleCountOfPackge * 16 / 8);
                System.Buffer.BlockCopy(adpcmOutputOfOnePackge, 0, adpcmOutputBuf, nOffSetOftemp, adpcmOuputSize);
                nOffSetOftemp = nOffSetOftemp + adpcmOuputSize;
            }

            // Trims the output to the bytes actually written; for example, 512 mono input bytes
            // give 2020 bytes.
            decoded = new byte [nOffSetOftemp];
            System.Buffer.BlockCopy(adpcmOutputBuf, 0, decoded, 0, decoded.Length);
            adpcmOutputBuf = null;

        }
        /// <summary>
        /// Decodes len 4-bit codes from indata, starting at byte 4 and taking the low nibble of
        /// each byte first. It writes samples into outdata from index 1, then writes the final
        /// prediction and step index back to state.
        /// </summary>
        private static void Decode_adpcm(byte[] indata, short[] outdata, int len, ref IMA_STATE state)
        {
            int data;
            int tempByte = 0;
            byte[] inp;
            short[] outp;
            int signal, step, vpdiff;
            int bufferStep;

            int n_inData = 4;       //in data index 
            int n_outData = 1;      //out data index
            outp = outdata;
            inp = indata;
            signal = state.prediction;
            step = state.stepIndex;
            if (step < 0) step = 0;
            if (step > 88) step = 88;
            
            
            // A code's difference uses the step from the index before that code's adjustment,
            // because tsl_step is refreshed only at the end of each iteration.
            int tsl_step =anStepSizeTable[step];
            

            bufferStep = 0;

            for(;len>0;len--)
            {
                if(bufferStep== 0)
                {
                    tempByte= inp[n_inData++];
                    data = tempByte & 0x0F;  //low 4 bits
                }
                else
                {
                    data = (tempByte>>4) & 0x0F;       //hight 4 bits
                }
                // Toggles so that the next iteration takes the high nibble of the same byte
                // without reading a new one.
                bufferStep = 1 - bufferStep;    //1||0

                
                step = step + anIndexAdjustTable[data];
                if (step < 0) step = 0;
                if (step > 88) step = 88;
               
                int nSgn = data&8;//mask BIT B=1000
                data = data&0x07;//mask bIT 0 1 2 100

                // The difference is step/8, plus step, step/2 and step/4 for each set magnitude
                // bit. Example: at index 0 (step 7), code 5 gives 0 + 7 + 1 = 8, so the signal
                // rises by 8 and the index moves to 4 (step 11).
                vpdiff = (int)(tsl_step) >> 3;
                if ((data & 4) > 0) vpdiff += tsl_step;
                if ((data & 2) > 0) vpdiff += tsl_step >> 1;
                if ((data & 1) > 0) vpdiff += tsl_step >> 2;

                if(nSgn>0)
                {
                    signal -= vpdiff;
                }
                else
                {
                    signal += vpdiff;
                }

                // Clamps to the short range so that the cast on output cannot wrap.
                if (signal > constMaxSampleValue)
                {
                    signal = constMaxSampleValue;
                }
                else if (signal < constMinSampleValue)
                {
                    signal = constMinSampleValue;
                }
                tsl_step = anStepSizeTable[step];
                
                outp[n_outData++] = (short)signal;   

  
            }
            state.prediction = (short)signal;
            state.stepIndex = (short)step;
            
        }
    }
}
