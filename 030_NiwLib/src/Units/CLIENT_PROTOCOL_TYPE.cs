/*
 * Client transport: TCP, UDP unicast or UDP multicast; NONE is zero.
 */
namespace NiwLib.Units
{
    public enum CLIENT_PROTOCOL_TYPE
    {
        NONE,
        TCP,
        UDP_UNICAST,
        UDP_MULTICAST
    };	
}
