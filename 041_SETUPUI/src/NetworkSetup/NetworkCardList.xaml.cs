/*
 * Plain data holder for one network card's name, MAC address and IP address text.
 */
using System.Windows.Controls;
using System.Windows;

namespace SETUP_UI.NetworkSetup
{
    public class NetworkCardSource
    {
        public string NetworkCardName { get; set; }
        public string NetworkCardMac { get; set; }
        public string NetworkCardIP { get; set; } 
    }
}
