using DataMan;
using DataMan.Structs;


namespace SETUP_UI.Common.Structs
{
    /// <summary>
    /// Connection and login settings for a network device as held by the setup screens.
    /// </summary>
    public class Device : Baseunit
    {
        public byte addr_type;// net address type
        public string address;//net address
        public string ddns_id;//ddns id
        public int device_port;//device port
        public int enc;//encoding type
        public int http_port;//http port
        public string mac_addr;//mac address
        public string model_name;//model name
        public string oid;//db id
        public string password;//login password
        /// <summary>
        /// Only compared between devices of the same type.
        /// </summary>
        public byte priority;//priority between same type device
        public byte reconnect;//needs retry connecting dead connection
        public int unit_cap;
        public string user_id;// login id
        public string vendor_name;
        public string version;
        public string displayName;

        public string deviceName;

        public int protocol_type;
    }
}
