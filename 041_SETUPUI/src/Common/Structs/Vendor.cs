/*
 * Vendor record extending Baseunit with connection details: URL and IP, HTTP and other ports each
 * given as type, range and default strings, two DDNS strings, MAC and address type, device name
 * and id, byte flags, and the vendor name.
 */
using CommonClassLibrary.Database;
using System.Runtime.CompilerServices;


namespace SETUP_UI.Common.Structs
{
    public class Vendor : Baseunit
    {
        public string url;
        public string ip;
        public string http_port_type;
        public string http_port_range;
        public string http_port_default;
        public string port_type;
        public string port_range;
        public string port_default;
        public string samsung_ddns;
        public string ipolis_ddns;
        public byte exist_mac;
        public string mac_type;
        public string address_type;
        public string device_name;
        public byte device_sp_id;
        public byte update;
        public string vendor_name;
    }
}
