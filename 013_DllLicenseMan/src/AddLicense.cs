using System.Collections.Generic;

namespace DllLicenseMan
{
    /// <summary>
    /// The product keys kept in the service file: the master key in the last block (readFile(1)),
    /// each key added later in a block before it. Only keys that pass the key check are listed,
    /// and Channels adds up their channel counts.
    /// </summary>
    public static class AddLicense
    {
        public static List<string> ListKey = new List<string>();
        public static int Channels = 0;

        /// <summary>
        /// Lists the valid keys from the end of the file, master key first, up to the first block
        /// that holds none. True when at least one key is listed.
        /// </summary>
        public static bool InitKeyFromFile()
        {
            ListKey = new List<string>();
            Channels = 0;
            for (int depth = 1; ; depth++)
            {
                string key = USBLicense.readFile(depth);
                int channel = USBLicense.GetChannelFromCdkey(key);
                if (channel < 0)
                {
                    break;
                }
                ListKey.Add(key.Substring(0, 26));
                Channels += channel;
            }
            return ListKey.Count > 0;
        }

        /// <summary>Whether the listed master key is a special key.</summary>
        public static bool IsSpecial()
        {
            return ListKey.Count > 0 && USBLicense.IsSpecial(ListKey[0]);
        }

        /// <summary>The channel count of the special master key.</summary>
        public static int GetSpecialChannel()
        {
            return USBLicense.GetSpecialChannel(ListKey[0]);
        }
    }
}
