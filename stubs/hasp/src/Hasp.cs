// Stand-in for the HASP USB dongle's .NET API (Aladdin.HASP) and its runtime, which exist
// neither as a NuGet package nor on Linux. It holds only the members DllLicenseMan calls.
// No dongle is ever present here: every login, read, write and query answers with the
// dongle-not-found status, nothing is read into the caller's buffers and no session opens.
using System;

namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        InvalidHandle = 9,
        HaspNotFound = 7,
    }

    [Flags]
    public enum FeatureOptions
    {
        Default = 0,
    }

    public enum HaspFileId
    {
        Main = 0xfff0,
    }

    public class HaspFeature
    {
        private readonly int m_nFeature;
        private FeatureOptions m_options = FeatureOptions.Default;

        public HaspFeature(int feature)
        {
            m_nFeature = feature;
        }

        /// <summary>The default feature of a programmed key (feature id 0).</summary>
        public static HaspFeature ProgNumDefault
        {
            get { return new HaspFeature(0); }
        }

        public bool SetOptions(FeatureOptions add, FeatureOptions remove)
        {
            m_options = (m_options | add) & ~remove;
            return true;
        }
    }

    public class Hasp : IDisposable
    {
        /// <summary>Format of GetSessionInfo that asks for the key's description.</summary>
        public const string KeyInfo = "<haspformat format=\"keyinfo\"/>";

        private readonly HaspFeature m_feature;
        private bool m_bLoggedIn;

        public Hasp(HaspFeature feature)
        {
            m_feature = feature;
        }

        /// <summary>No dongle answers: the session stays closed.</summary>
        public HaspStatus Login(string vendorCode)
        {
            m_bLoggedIn = false;
            return HaspStatus.HaspNotFound;
        }

        public bool IsLoggedIn()
        {
            return m_bLoggedIn;
        }

        public HaspStatus Logout()
        {
            return m_bLoggedIn ? HaspStatus.StatusOk : HaspStatus.InvalidHandle;
        }

        public HaspFile GetFile(HaspFileId fileId)
        {
            return new HaspFile(this, fileId);
        }

        public HaspStatus Encrypt(byte[] data)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Decrypt(byte[] data)
        {
            return HaspStatus.HaspNotFound;
        }

        /// <summary>Without a key no information is returned; info is left as it was.</summary>
        public HaspStatus GetSessionInfo(string format, ref string info)
        {
            return HaspStatus.HaspNotFound;
        }

        public void Dispose()
        {
            m_bLoggedIn = false;
        }
    }

    public class HaspFile
    {
        private readonly Hasp m_hasp;
        private readonly HaspFileId m_fileId;

        internal HaspFile(Hasp hasp, HaspFileId fileId)
        {
            m_hasp = hasp;
            m_fileId = fileId;
        }

        public HaspStatus Read(byte[] buffer, int offset, int count)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus Write(byte[] buffer, int offset, int count)
        {
            return HaspStatus.HaspNotFound;
        }

        public HaspStatus FileSize(ref int size)
        {
            return HaspStatus.HaspNotFound;
        }
    }
}
