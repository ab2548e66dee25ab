/*
 * Runs the storage side of the program as one process-wide singleton that links several manager
 * singletons and drives them through start, pause, continue and stop. The static constructor
 * builds the instance, and the private constructor connects the managers in pairs: it takes the
 * input object one manager returns from GetInput for a MAN_TYPE and hands it to another manager's
 * AcceptInput. Each service action records the new status in m_nStatus and then calls the same
 * action on the managers in a fixed order. Release stops the service if needed and releases every
 * manager. A named mutex gives callers an optional lock around these calls.
 */
#define LOG_MANAGER

using System;

using System.Diagnostics;
using System.Runtime;

using System.Runtime.InteropServices;


using System.Threading;

using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;


using DllStrgSystemMan;
using DllDBMan;



using DllStrgRemoteMan;
using DllStrgClientMan;
using DllRecordMan;
using DllMediaMan;
using DllRtspMan;
using DllNTPClientMan;

namespace DllStrgService
{
	public class StorageService :IDisposable
	{
        /// <summary>
        /// Set once by the static constructor and cleared by Release, so GetInstance returns null
        /// after Release and nothing here recreates the instance.
        /// </summary>
        public static StorageService m_Instance = null;
        /// <summary>
        /// A named mutex that is not owned when created, so it can be shared with any other code
        /// that opens the same name.
        /// </summary>
        public static Mutex m_mtxStorage = new Mutex(false, "STORAGE_SERVICE_MUTEX");
        /// <summary>
        /// Written by each service action before it reaches the managers, and read by Release to
        /// decide whether StopService must run first.
        /// </summary>
        private SERVICE_STATUS m_nStatus;
        public static StorageService GetInstance()
        {
            return m_Instance;
        }



        /// <summary>
        /// The runtime runs this once, before the class is first used, so the managers are linked
        /// before any caller can reach the instance.
        /// </summary>
        static StorageService()
        {
            NVRUtil.OutputDebugString("1-[Constructor] StorageService Start");
            m_Instance = new StorageService();
            NVRUtil.OutputDebugString("1-[Constructor] StorageService End");;
        }

        #region MANAGE_FUNCTIONS
        /// <summary>
        /// A second call does nothing, because the instance is set to null on the first call.
        /// </summary>
        public static void Release()
        {

           
            if (m_Instance != null)
            {
                // Any status other than STOP, including the status the instance starts with,
                // causes StopService to run before the managers are released.
                if (m_Instance.m_nStatus != SERVICE_STATUS.STOP)
                {
                    m_Instance.StopService();
                }
                m_Instance = null;
                DllStrgSystemMan.StrgSystemMan.GetInstance().ReleaseService();
                DllMediaMan.MediaMan.GetInstance();
                DllMediaMan.MediaMan.Release();
                DllRecordMan.RecordMan.GetInstance();
                DllRecordMan.RecordMan.Release();
                DllStrgSystemMan.StrgSystemMan.GetInstance();
                DllStrgSystemMan.StrgSystemMan.Release();
                DllStrgRemoteMan.StrgRemoteMan.GetInstance();
                DllStrgRemoteMan.StrgRemoteMan.Release();
                DllStrgClientMan.StrgClientMan.GetInstance();
                DllStrgClientMan.StrgClientMan.Release();
                DllDBMan.DBManager.GetInstance().Release();

            }
        }

        /// <summary>
        /// 싱글톤 생성
        /// </summary>
		private StorageService()
		{
            // The RTSP manager and the client manager each accept an input from the other, so the
            // link goes both ways.
            RtspManager.GetInstance().AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_CLIENT));
            StrgClientMan.GetInstance().AcceptInput(RtspManager.GetInstance().GetInput(MAN_TYPE.RTSP_SERVER));

            MediaMan.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.MEDIA_MAN));
            RecordMan.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.REC_MAN));
            // StrgSystemMan accepts inputs from three managers, the remote, record and client
            // managers, on these three lines.
            StrgSystemMan.GetInstance().AcceptInput(StrgRemoteMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
            StrgSystemMan.GetInstance().AcceptInput(RecordMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
            StrgSystemMan.GetInstance().AcceptInput(StrgClientMan.GetInstance().GetInput(MAN_TYPE.STRG_SYSTEM));
            DBManager.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.DB_MAN));
            NTPClientManager.GetInstance().AcceptInput(StrgSystemMan.GetInstance().GetInput(MAN_TYPE.NTP_CLIENT));

            // Set during construction, so the name is already in place when StartService starts
            // DBManager.
            DBManager.GetInstance().DBName = "NIW_SS_DB";

            NVRUtil.SetServiceName("STRG");
		}


        void dr()
        {
            Release();
        }

        /// <summary>
        /// Blocks until the mutex is acquired. Each call must be matched by ServiceUnLock on the
        /// same thread, because ReleaseMutex throws if the calling thread does not own the mutex.
        /// </summary>
        public static void ServiceLock()
        {
            if (m_mtxStorage != null)
            {
                m_mtxStorage.WaitOne();
            }
        }

        public static void ServiceUnLock()
        {
            if (m_mtxStorage != null)
            {
                m_mtxStorage.ReleaseMutex();
            }
        }

        #endregion

        #region SERVICE_ACTIONS

        /// <summary>
        /// DBManager starts first and NTPClientManager starts last. The method returns 0 in every
        /// case.
        /// </summary>
        public int StartService()
        {
            m_nStatus = SERVICE_STATUS.START;


            NVRUtil.OutputDebugString(1, this, new StackFrame(true), "1-[Start Service] StorageService");

            DBManager.GetInstance().StartService();
            MediaMan.GetInstance().StartService();
            RecordMan.GetInstance().StartService();
            StrgRemoteMan.GetInstance().StartService();
            StrgClientMan.GetInstance().StartService();
            StrgSystemMan.GetInstance().StartService();
            NTPClientManager.GetInstance().StartService();

			return 0;
		}
        /// <summary>
        /// DBManager pauses last, and NTPClientManager is neither paused here nor resumed in
        /// ContinueService.
        /// </summary>
        public int PauseService()
        {
            m_nStatus = SERVICE_STATUS.PAUSE;
            StrgRemoteMan.GetInstance().PauseService();
            StrgClientMan.GetInstance().PauseService();
            RecordMan.GetInstance().PauseService();
            MediaMan.GetInstance().PauseService();
            StrgSystemMan.GetInstance().PauseService();
            DBManager.GetInstance().PauseService();

            return 0;
        }

        public int ContinueService()
        {
            m_nStatus = SERVICE_STATUS.START;
            DBManager.GetInstance().ContinueService();
            MediaMan.GetInstance().ContinueService();
            RecordMan.GetInstance().ContinueService();
            StrgSystemMan.GetInstance().ContinueService();
            StrgRemoteMan.GetInstance().ContinueService();
            StrgClientMan.GetInstance().ContinueService();

            return 0;
        }


        /// <summary>
        /// The status is set to STOP first, so a later Release does not call this method again.
        /// NTPClientManager stops first and DBManager stops last, with a timestamped log line
        /// before each step.
        /// </summary>
        public int StopService()
        {
            m_nStatus = SERVICE_STATUS.STOP;

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_0) - Start] : {0}", DateTime.Now));

            NTPClientManager.GetInstance().StopService();

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_1) - Start] : {0}", DateTime.Now));
            StrgRemoteMan.GetInstance().StopService();
            
            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_2) - Start] : {0}", DateTime.Now));
            StrgClientMan.GetInstance().StopService();

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_3) - Start] : {0}", DateTime.Now));
            RecordMan.GetInstance().StopService();

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_4) - Start] : {0}", DateTime.Now));
            StrgSystemMan.GetInstance().StopService();

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_5) - Start] : {0}", DateTime.Now));
            MediaMan.GetInstance().StopService();

            NVRUtil.OutputDebugString(1, this, string.Format("[Stop Service (StorageService_6) - Start] : {0}", DateTime.Now));
            DBManager.GetInstance().StopService();

            NVRUtil.OutputDebugString(string.Format("[Stop Service (StorageService_7e) - End] : {0}", DateTime.Now));

            return 0;
        }
        #endregion

        /// <summary>
        /// When t is true, this calls the static Release, which tears down the shared singleton and
        /// all managers, not only this object.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool t)
        {
           
            if (t)
            {
                Release();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Suppresses finalization after the shared instance has been released through
        /// Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
