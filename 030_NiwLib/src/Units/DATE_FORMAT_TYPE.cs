namespace NiwLib.Units
{
    /// <summary>
    /// NONE is 0 when no date format is chosen.
    /// </summary>
    public enum DATE_FORMAT_TYPE
    {
        NONE,
        YYYYMMDD,	//! YYYY MM DD
        MMDDYYYY,	//! MM DD YYYY
        DDMMYYYY	//! DD MM YYYY
    };
}
