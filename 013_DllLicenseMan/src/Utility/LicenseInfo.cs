namespace DllLicenseMan.Utility
{
    /// <summary>
    /// Licence constants: product models, special-key channel counts and model names, the
    /// dongle setup type and the dongle's vendor code. The special-key tables and the vendor code
    /// are not in this code (hidden); the values below are placeholders that no key reaches,
    /// since no special key can be recognised.
    /// </summary>
    public static class LicenseInfo
    {
        /// <summary>
        /// Sent as the event's m_nParam2: the dongle paths send 1 with MODEL_SNS_SF000 and the
        /// SNR path sends 2, so those two take these values.
        /// </summary>
        public enum VNPE_MODEL
        {
            MODEL_SNS_SF000 = 1,
            MODEL_SNR_0000 = 2,
            MODEL_SNS_SB000 = 3,
        }

        /// <summary>Written to the dongle after the 26-character key; its name is the 3-character tag.</summary>
        public enum SetupType
        {
            USB,
        }

        public static class SpecialChannel
        {
            public const int Special01 = 0;
            public const int Special02 = 0;
            public const int Special03 = 0;
            public const int Special04 = 0;
            public const int Special05 = 0;
            public const int Special06 = 0;
            public const int Special07 = 0;
        }

        public static class ModelName
        {
            public const string Special01 = "";
            public const string Special02 = "";
            public const string Special03 = "";
            public const string Special04 = "";
            public const string Special05 = "";
            public const string Special06 = "";
            public const string Special07 = "";
        }

        public static class VendorCode
        {
            /// <summary>The dongle vendor code is hidden: a placeholder, as the other hidden values.</summary>
            public const string CodeToString = "<HASP_VENDOR_CODE>";
        }
    }
}
