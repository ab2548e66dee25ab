namespace NiwLib.Units
{
    /// <summary>
    /// Video codecs sit below 0x1000 and audio codecs start at 0x1001, so the high bits tell the
    /// two groups apart.
    /// </summary>
    public enum CODEC_TYPE
    {
        NONE = 0x0000,			//! 코덱 설정값 없음
        JPEG = 0x0001,			//! JPEG 코덱
        MJPEG = 0x0002,			//! MJPEG 코덱
        MPEG = 0x0003,			//! MPEG4 코덱
        MPEG_ASP = 0x0004,		//! MPEG4(ASP) 코덱
        MPEG_PENTA = 0x0005,	//! MPEG4(Penta Company) 코덱
        MPEG_SOLO = 0x0006,		//! MPEG4(Softniture Solo Company) 코덱
        H264 = 0x0007,		    //! H264 코덱
        /// <summary>
        /// The audio range starts here at 0x1001.
        /// </summary>
        PCM = 0x1001,			//! PCM 코덱
        ADPCM = 0x1002,			//! ADPCM 코덱
        G711_PENTA = 0x1003,	//! ADPCM(PENTA, G711 uLaw) 코덱
        G711_IPCAM = 0x1004,	//! ADPCM(G711 uLaw) 코덱
        G723_SOLO = 0x1005,		//! G723 (5.3K) 코덱
        G726_4XXX = 0x1006,		//! G.726 4XXX 코덱
        G726_504X = 0x1007,     //! G.726 504X 코덱
        ADPCM_IMA = 0x1008,		//! ADPCM IMA 코덱
        G726_VER  = 0x1009,     //! G.726 Version
    };
}
