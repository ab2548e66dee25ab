using System;

namespace AudioCodec
{
    /// <summary>
    /// G.72x ADPCM codec state. The array fields start as null and must be allocated before use,
    /// with a of length 2, b of length 6, pk 2, dq 6 and sr 2.
    /// </summary>
    public struct g72x_state
    {
        public Int64 yl;
        public Int16 yu;
        public Int16 dms;
        public Int16 dml;
        public Int16 ap;
        public Int16[] a;  
        // coefs of pole filter (2)
        public Int16[] b;
        // coefs of zero filter (6)
        public Int16[] pk;
        // signs of prev 2 samples differences
        public Int16[] dq;
        // prev 6 samples differences
        public Int16[] sr;
        // prev 2 samples (reconstructed, filtered)
        public byte td;

    };
}
