/*
 * Runs a database service as a single process-wide instance that takes commands from a controller.
 * Start requests create the database and then start a static SystemControl, and stop requests stop
 * it. Every other request is handed to that SystemControl as a database request. A DBManInputSink
 * wraps this instance's Request method, so requests arriving through the sink go through the same
 * dispatch.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

using CommonLib;
using CommonLib.Control;
using CommonLib.IManager;

namespace DllDBMan
{
    public class DBManager : BaseMan
    {
        /// <summary>
        /// Set once by the static constructor. If the private constructor throws, the exception is
        /// only logged and this stays null, so GetInstance then returns null.
        /// </summary>
        static private readonly DBManager m_DBManager;
        /// <summary>
        /// Static, yet assigned in the instance constructor. Every service and request method below
        /// depends on it.
        /// </summary>
        static private SystemControl m_sysCtrl;

        /// <summary>
        /// Built around this.Request, so input routed to the sink ends up in Request below.
        /// </summary>
        DBManInputSink m_ISysManSink;

        private string strDBName;
        /// <summary>
        /// The name StartService passes to CreateDB. It starts empty because the constructor writes
        /// the field directly rather than going through this setter.
        /// </summary>
        public string DBName
        {
            get { return strDBName; }
            set
            {
                // Null and empty names are rejected here, so a name assigned through the property
                // is never blank.
                if ((null == value) || (0 == value.Length))
                {
                    throw new ArgumentException("DBName cannot be blank", "DBName");
                }
                strDBName = value;
            }
        }

        static DBManager()
        {
            try
            {
                NVRUtil.OutputDebugString("7-[Constructor] DBManager");
                m_DBManager = new DBManager();
            }
            catch (Exception ex)
            {
                NVRUtil.OutputDebugString(String.Format("### DllDBMan::DBManager::DBManager [{0}] ###\n", ex.Message));
            }
        }

        private DBManager()
        {
            this.m_nManType = MAN_TYPE.MAN_TYPE_DBMANAGER;

            strDBName = "";

            m_ISysManSink = new DBManInputSink(this.Request);

            m_sysCtrl = new SystemControl();
        }

        static public DBManager GetInstance() { return m_DBManager; }
        public void Release() { }

        /// <summary>
        /// Follows the same sequence as StartService but creates the database from a full path
        /// instead of DBName. The service is started whatever the create call returns, and only
        /// that create result reaches the caller.
        /// </summary>
        public int StartServiceEx(string strDBFullPath)
        {
            int nRet = (int)RET_TYPE.RET_SUCCESS;
            nRet = (int)m_sysCtrl.CreateDBWithFullPath(strDBFullPath);

            m_sysCtrl.StartService();

            return nRet;
        }
        /// <summary>
        /// The service is started even if CreateDB reports failure, and the caller sees only the
        /// CreateDB result.
        /// </summary>
        override public int StartService()
        {
            int nRet = (int)RET_TYPE.RET_SUCCESS;
            nRet = (int)m_sysCtrl.CreateDB(strDBName);

            m_sysCtrl.StartService();     // Process Loop
            return nRet;
        }

        override public int StopService()
        {
            NVRUtil.OutputDebugString(2, this, String.Format("[Stop Service - Start]"));
            m_sysCtrl.StopService();
            NVRUtil.OutputDebugString(2, this, String.Format("[Stop Service - End]"));

            return (int)RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Pause and continue do nothing and report success.
        /// </summary>
        override public int PauseService()
        {
            return (int)RET_TYPE.RET_SUCCESS;
        }

        override public int ContinueService()
        {
            return (int)RET_TYPE.RET_SUCCESS;
        }


        /// <summary>
        /// Only controller inputs are taken: the shared sink is added to the base sink list and
        /// handed the input. Any other manager type gets -1 and nothing is registered.
        /// </summary>
        override public int AcceptInput(IManInput input)
        {
            MAN_TYPE nManType = input.ManType;

            if (nManType == MAN_TYPE.MAN_TYPE_CONTROLLER)
            {
                m_lstInputSink.Add(m_ISysManSink);
                m_ISysManSink.AcceptInput(input);
            }
            else
            {
                return -1;
            }

            return (int)RET_TYPE.RET_SUCCESS;
        }

        override public int Request(RequestObj reqObj)
        {
            int nRet = (int)RET_TYPE.RET_SUCCESS;

            if (reqObj.m_nCommand == REQ_TYPE.REQ_TYPE_START)
            {
                nRet = StartService();
            }
            else if (reqObj.m_nCommand == REQ_TYPE.REQ_TYPE_STOP)
            {
                // The stop result is not passed on, so a stop request returns success.
                StopService();
            }
            else
            {
                // Commands other than start and stop must arrive as RequestDBObj. An object of
                // another runtime type makes this cast throw InvalidCastException.
                RequestDBObj reqObj2 = (RequestDBObj)reqObj;
                nRet = (int)m_sysCtrl.Request(ref reqObj2);

            }

            return nRet;
        }
    }

    /// <summary>
    /// The adapter the controller talks to. Request forwards to the delegate given at construction,
    /// which is DBManager.Request here, and DoResponse passes results back through the base
    /// OnResponse.
    /// </summary>
    public class DBManInputSink : IManInputSink
    {
        private DeleRequest m_deleRequest;

        public DBManInputSink(DeleRequest deleRequest)
        {
            this.m_nManType = MAN_TYPE.MAN_TYPE_DBMANAGER;
            m_deleRequest = deleRequest;
        }

        override public int Request(RequestObj reqObj)
        {
            return m_deleRequest(reqObj);
        }

        public int DoResponse(RequestObj resObj) { return this.OnResponse(resObj); }
    }
}
