namespace DllLicenseMan.Utility
{
    /// <summary>
    /// Keys of a NUM dongle. The rule that builds the NUM key and reads its channel count is
    /// hidden and not in this code: no key is built, so the file key never matches one.
    /// </summary>
    public static class NumKeyGeneration
    {
        /// <summary>The NUM key the file must hold. None can be built: null matches no key.</summary>
        public static string GetKey()
        {
            return null;
        }

        /// <summary>The licensed channel count of the NUM dongle: none without its rule.</summary>
        public static int GetChannel()
        {
            return 0;
        }

        /// <summary>Whether the key is a NUM key. The rule is hidden: no key is taken for one.</summary>
        public static bool IsNum(string cdkey)
        {
            return false;
        }
    }
}
