using System.Collections.Generic;
using CommonLib;
using CommonLib.IManager;
using CommonLib.Units;

namespace DllStrgSystemMan
{
    /// <summary>
    /// The storage-server rows of the storage's database, read and written through the DB
    /// manager's input (MAN_MAIN_SERVICE). The DB manager answers synchronously: the rows come back
    /// in the request's m_lstData.
    /// </summary>
    static class _DBHandler
    {
        /// <summary>
        /// Every query is sent as REQ_GET, and the query mode picks the operation, including
        /// create, update and delete. Returns null when there is no DB input or the result is not
        /// RET_SUCCESS.
        /// </summary>
        static RequestDBObj Query(QUERY_MODE nMode, BaseObj qryObj)
        {
            RequestDBObj Req = new RequestDBObj();
            Req.m_nCommand = REQ_TYPE.REQ_GET;
            Req.m_nQryMode = nMode;
            Req.m_qryObj = qryObj;

            IManInput Input = StrgSystemMan.GetInstance().GetInput(MAN_TYPE.MAN_MAIN_SERVICE);
            if (Input == null || Input.Request(Req) != (int)RET_TYPE.RET_SUCCESS)
                return null;
            return Req;
        }

        public static List<StorageServer> QueryAllStorageServer()
        {
            List<StorageServer> lstStorage = new List<StorageServer>();
            RequestDBObj Res = Query(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST, new StorageServer());
            if (Res != null)
            {
                foreach (BaseObj Obj in Res.m_lstData)
                {
                    // Rows of other types in the answer are skipped.
                    if (Obj is StorageServer)
                        lstStorage.Add((StorageServer)Obj);
                }
            }
            return lstStorage;
        }

        public static int InsertStorageServer(StorageServer Storage)
        {
            // 0 when the DB manager reports success, otherwise -1; the returned data are not
            // inspected.
            return Query(QUERY_MODE.QM_CREATE_STORAGE_SERVER, Storage) != null ? 0 : -1;
        }

        public static int UpdateStorageServer(StorageServer Storage)
        {
            return Query(QUERY_MODE.QM_UPDATE_STORAGE, Storage) != null ? 0 : -1;
        }

        public static int DeleteStorageServer(StorageServer Storage)
        {
            return Query(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, Storage) != null ? 0 : -1;
        }
    }
}
