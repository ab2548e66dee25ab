namespace CommonLib
{
    /// <summary>
    /// Command passed to a disk-format progress callback (FormatCallBackFunction), in the order of
    /// the Windows format library's callback commands (progress first, done at 11).
    /// </summary>
    public enum CALLBACKCOMMAND
    {
        PROGRESS = 0,
        DONE = 11
    }
}
