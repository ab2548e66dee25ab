namespace NetServerLib
{
    /// <summary>
    /// Selects the socket kind an acceptor opens; only TCP and UDP are handled by BaseAcceptor.
    /// </summary>
    public enum PROTOCOL_TYPE
    {
        NONE = 0,
        TCP,
        UDP,
        UDP_MULTICAST,
        NIW = TCP,                  // the client control protocol (016), carried over TCP
        MULTICAST = UDP_MULTICAST,
    }
}
