namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 when no delimiter is chosen.
    /// </summary>
    public enum DATE_DELEMETER_TYPE
    {
        NONE,
        SLASH,		//! 슬래쉬      ex) yyyy/mm/dd
        DOT,		//! Dot         ex) yyyy.mm.dd
        HYPHEN		//! Hyphen      ex) yyyy-mm-dd
    };  
}
