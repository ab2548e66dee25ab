namespace CommonLib
{
    /// <summary>
    /// Result codes of the system routines (_SystemInfo.SendMail).
    /// </summary>
    public enum NiwError
    {
        SUCCESS = 0,
        EMAIL_SEND_FAIL = 1
    }
}
