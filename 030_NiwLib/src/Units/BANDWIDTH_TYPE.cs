namespace NiwLib.Units
{
    /// <summary>
    /// Ordinals grow with bandwidth up to BW_1000M, but BW_UNLIMITED is the highest value, so a
    /// numeric comparison treats it as largest.
    /// </summary>
    public enum BANDWIDTH_TYPE
    {
        NONE,				//!< 설정된 값이 없음
        BW_128K,			//!< 128K
        BW_256K,			//!< 256K
        BW_512K,			//!< 512K
        BW_1M,				//!< 1M
        BW_2M,				//!< 2M
        BW_4M,				//!< 4M
        BW_8M,				//!< 8M
        BW_16M,				//!< 16M
        BW_32M,				//!< 32M
        BW_64M,				//!< 64M
        BW_100M,			//!< 100M
        BW_1000M,			//!< 1000M
        BW_UNLIMITED		//!< 제한 없음
    };
}
