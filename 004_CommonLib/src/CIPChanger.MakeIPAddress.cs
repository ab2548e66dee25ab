namespace CommonLib
{
    using System;
    using System.Net;

    public partial class CIPChanger
    {
        /// <summary>
        /// Dotted IPv4 text to the 32-bit address as the IP helper functions take it (network byte
        /// order, first octet in the lowest byte, as inet_addr gives it); -1 (INADDR_NONE) when the
        /// text is no IPv4 address.
        /// </summary>
        private static int MakeIPAddress(string szIPAddress)
        {
            IPAddress address;
            if (szIPAddress == null || !IPAddress.TryParse(szIPAddress.Trim(), out address)
                || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return -1;
            }
            byte[] bytes = address.GetAddressBytes();
            return bytes[0] | (bytes[1] << 8) | (bytes[2] << 16) | (bytes[3] << 24);
        }
    }
}
