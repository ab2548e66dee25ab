using CommonLib;
using CommonLib.IManager;

namespace DllLicenseMan.SystemControls
{
    /// <summary>
    /// Licence manager of the master service. Starting it runs USBLicense's start-up check, whose
    /// result reaches the system manager as a licence event; USBLicense's own timer rechecks after
    /// that (every 60 s, and 5 s after a USB change). Stopping it stops the recheck timer.
    /// </summary>
    public class LicenseMan : BaseMan
    {
        private static readonly LicenseMan m_LicenseMan = new LicenseMan();

        private LicenseManInputSink m_ISysManSink;

        private LicenseMan()
        {
            m_nManType = MAN_TYPE.MAN_LICENSE;
            m_ISysManSink = new LicenseManInputSink();
        }

        public static LicenseMan GetInstance()
        {
            return m_LicenseMan;
        }

        /// <summary>Takes the input the system manager offers to the licence manager.</summary>
        public override int AcceptInput(IManInput input)
        {
            switch (input.ManType)
            {
                case MAN_TYPE.MAN_SYS:
                    m_lstInputSink.Add(m_ISysManSink);
                    m_ISysManSink.AcceptInput(input);
                    break;
                default:
                    return -1;
            }
            return 0;
        }

        public override int StartService()
        {
            USBLicense.NET_iwareStart();
            return 0;
        }

        public override int StopService()
        {
            USBLicense.NET_iwareEnd();
            return 0;
        }
    }

    /// <summary>
    /// Holds the system manager's input; the licence manager answers no requests through it.
    /// </summary>
    public class LicenseManInputSink : IManInputSink
    {
        public LicenseManInputSink()
        {
            m_nManType = MAN_TYPE.MAN_LICENSE;
            m_nDestManType = MAN_TYPE.MAN_SYS;
        }
    }
}
