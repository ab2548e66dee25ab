/*
 * Gives callers one process-wide object whose service commands are each passed to a single
 * SystemControl. The static constructor builds the instance, whose private constructor creates
 * that SystemControl, and then runs its Init. Any exception there is written to the debug output
 * and not rethrown. If the private constructor throws, GetInstance returns null.
 */
namespace DllMstrServiceMan
{
    using CommonLib;
    using CommonLib.Control;
    using System;

    public class MstrServiceManager
    {
        private static readonly MstrServiceManager m_MstrServiceManager;
        private static SystemControl m_sysCtrl;

        static MstrServiceManager()
        {
            try
            {
                // The private constructor must run first because it assigns m_sysCtrl, which Init
                // on the next line uses.
                m_MstrServiceManager = new MstrServiceManager();
                m_sysCtrl.Init();
            }
            catch (Exception exception)
            {
                // The message names the failing constructor and carries the exception text.
                string str = string.Format("### DllMstrServiceMan::MstrServiceManager::MstrServiceManager [{0}] ###\n", exception.Message);
                NVRUtil.OutputDebugString(str);
            }
        }

        private MstrServiceManager()
        {
            m_sysCtrl = new SystemControl();
        }

        public static MstrServiceManager GetInstance()
        {
            return m_MstrServiceManager;
        }

        public RET_TYPE ContinueService()
        {
            return m_sysCtrl.ContinueService();
        }

        public RET_TYPE InitializeDB()
        {
            return m_sysCtrl.InitializeDB();
        }

        public RET_TYPE PauseService()
        {
            return m_sysCtrl.PauseService();
        }

        public void Release()
        {
            m_sysCtrl.Release();
        }

        public RET_TYPE StartService()
        {
            return m_sysCtrl.StartService();
        }

        public RET_TYPE StopService()
        {
            return m_sysCtrl.StopService();
        }

        public RET_TYPE Test()
        {
            return m_sysCtrl.Test();
        }

        public RET_TYPE TestDB()
        {
            return m_sysCtrl.TestDB();
        }

    }
}
