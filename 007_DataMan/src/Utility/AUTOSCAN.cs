/*
 * Holds the multicast group address and four port numbers used for autoscan traffic between
 * master, client and storage.
 */
namespace DataMan.Utility
{
    public class AUTOSCAN
    {
        public static string IP_ADDRESS = "224.94.0.1";
        public static int MASTER_TO_CLIENT = 9045;
        public static int CLIENT_TO_MASTER = 9046;
        public static int STORAGE_TO_MASTER = 9047;
        public static int MASTER_TO_STORAGE = 9048;
    }
}
