namespace DllLicenseMan.Utility
{
    /// <summary>
    /// Product-key routines of the licence check. The key layout (where the info field and the
    /// channel digits sit) and the rule that makes and checks a key are hidden and not in this
    /// code, so nothing here reads or builds a key: every key check refuses, no key is made,
    /// and no info field can be read from a key.
    /// </summary>
    public static class KeyGeneration
    {
        /// <summary>
        /// The info field of a key. Its place in the key is hidden, so none is read: the result is
        /// empty and no key is taken for a special, SNR or typed key.
        /// </summary>
        public static string GetInfo(string cdkey)
        {
            return "";
        }

        /// <summary>
        /// The key without its info field. The field's place is hidden, so the key comes back as
        /// it was.
        /// </summary>
        public static string removeInfoKey(string cdkey)
        {
            return cdkey;
        }

        /// <summary>
        /// Whether the key is valid for the channel count. The rule is hidden: no key passes.
        /// </summary>
        public static bool checkKey(string cdkey, int channel)
        {
            return false;
        }

        /// <summary>
        /// Builds a key. The rule is hidden: no key is made (null, which equals no key).
        /// </summary>
        public static string makeKey(int channel, string info)
        {
            return null;
        }

        /// <summary>
        /// Builds a key bound to a MAC address. The rule is hidden: no key is made (null).
        /// </summary>
        public static string makeKey(int channel, string info, string mac)
        {
            return null;
        }

        /// <summary>
        /// Hex digits to a number ("20" gives 32); text that is not hex gives -1.
        /// </summary>
        public static int hexToDec(string hex)
        {
            int value;
            if (int.TryParse(hex, System.Globalization.NumberStyles.AllowHexSpecifier, null, out value))
            {
                return value;
            }
            return -1;
        }
    }
}
