namespace NiwLib.Units
{
    /// <summary>
    /// The range type says which limit applies: none, a repeat count, or an end date.
    /// </summary>
    public enum HOLIDAY_RANGE_TYPE
    {
        NONE,
        UNLIMITED,	//! 무제한
        COUNT,		//! 횟수
        END			//! 끝나는 날짜
    }
}
