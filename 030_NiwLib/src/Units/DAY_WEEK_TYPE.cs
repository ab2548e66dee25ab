namespace NiwLib.Units
{
    /// <summary>
    /// MON is 1 through SUN at 7, unlike DayOfWeek where Sunday is 0.
    /// </summary>
    public enum DAY_WEEK_TYPE
    {
        NONE,
        MON,	//! Monday
        TUE,	//! Tuesday
        WED,	//! Wednesday
        THU,	//! Thursday
        FRI,	//! Friday
        SAT,	//! Saturday
        SUN		//! Sunday
    };		
}
