using System;

namespace DataMan.Utility
{
    /// <summary>
    /// オートスキャン用のクラス
    /// </summary>
    public class AUTOSCAN
    {
        /// <summary>
        /// IPアドレス
        /// </summary>
        public static String IP_ADDRESS = "224.94.0.1";
        /// <summary>
        /// MASTER_TO_CLIENT
        /// </summary>
        public static int MASTER_TO_CLIENT = 9045;
        /// <summary>
        /// CLIENT_TO_MASTER
        /// </summary>
        public static int CLIENT_TO_MASTER = 9046;
        /// <summary>
        /// STORAGE_TO_MASTER
        /// </summary>
        public static int STORAGE_TO_MASTER = 9047;
        /// <summary>
        /// MASTER_TO_STORAGE
        /// </summary>
        public static int MASTER_TO_STORAGE = 9048;
    }
}
