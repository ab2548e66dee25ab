/*
 * A field holder for network settings on top of Baseunit. It holds user and NIC counts, two
 * bandwidth and MAC values, multicast address, port and TTL, and several control and media ports,
 * with no logic.
 */
using System;

namespace SETUP_UI.Common.Structs
{
    /// <summary>
    /// VNP_NETWORK 구조체
    /// </summary>
    public class NetworkInfo : Baseunit
    {
        public Byte accept_user_count;
        public Byte bandwidth1;
        public Byte bandwidth2;
        public Byte client_connection_type;
        public String mac1;
        public String mac2;
        public UInt16 master_control_port;
        public String multicast_addr;
        public UInt16 multicast_port;
        public Byte multicast_ttl;
        public Byte nic_use_count;
        public UInt16 reserved_port;
        public UInt16 storage_control_port;
        public UInt16 storage_media_port;
        public UInt16 storage_remote_port;
    }
}
