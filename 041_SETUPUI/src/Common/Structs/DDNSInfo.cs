/*
 * Public DDNS settings for a device on top of Baseunit: host name, account, type, update interval,
 * MAC address and use flag.
 */
using DataMan.Structs;
using DataMan.Utility;

namespace SETUP_UI.Common.Structs
{
    public class DDNSInfo : Baseunit
    {
        public string ddns_host_name;
        public string ddns_id;
        public string ddns_password;
        public byte ddns_type;
        public byte ddns_update_duration;
        public string mac_addr;
        public byte use_ddns;
    }
}
