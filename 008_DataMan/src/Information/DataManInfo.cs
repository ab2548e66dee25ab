namespace DataMan.Information
{
    /// <summary>
    /// DataManX620の大元のバージョンを管理するためのクラス
    /// </summary>
    public static class DataManInfo
    {
        /// <summary>
        /// DataManX620のメジャーバージョン
        /// </summary>
        public static ushort com_majorversion = 27;
        /// <summary>
        /// DataManX620のマイナーバージョン
        /// </summary>
        public static ushort com_minorversion = 1;
    }
}
