namespace NiwLib.Units
{
    /// <summary>
    /// Results of NiwLib's OLEDBAdapter; same values as CommonLib.RET_TYPE.
    /// </summary>
    public enum RET_TYPE
    {
        NONE = 1,
        SUCCESS = 0,
        FAIL = -1,
        ERROR = -2
    }
}
