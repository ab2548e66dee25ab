/*
 * Wraps a single OleDbConnection that CreateDBWithFullPath points at a database file, and reads or
 * updates rows holding Windows logon credentials, a user and server ports. Every public query
 * follows one path: ConnectDB opens the shared connection, one OleDbCommand runs, values are
 * copied into ref arguments or taken from parameters, and DisconnectDB closes the connection in a
 * finally block. Results come back as RET_TYPE: FAIL when the connection could not open, ERROR
 * when the command threw, and SUCCESS otherwise. Exception text goes to NIWDebug through
 * OutputDebugString. CreateDBWithFullPath must run first, and calls must not overlap because they
 * share one connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using NiwLib.Diagnostics;
using NiwLib.Units;

namespace NiwLib.Control.DB
{
    public class OLEDBAdapter
    {
        /// <summary>
        /// Created once and reused by every method; each call opens and closes it, so it is closed
        /// between calls.
        /// </summary>
        private readonly OleDbConnection m_OleDbConnection;

        /// <summary>
        /// The connection starts with no connection string, so any query made before
        /// CreateDBWithFullPath fails in ConnectDB and returns FAIL.
        /// </summary>
        public OLEDBAdapter() { m_OleDbConnection = new OleDbConnection(); }

        /// <summary>
        /// Only points the shared connection at an existing file; nothing is created or opened
        /// here, and the result is SUCCESS unconditionally.
        /// </summary>
        public RET_TYPE CreateDBWithFullPath(string strDBFullPath)
        {
            // Dispose closes the connection if it is still open, before its connection string is
            // replaced; the same object keeps being used afterwards.
            m_OleDbConnection.Dispose();
            // The path is appended as is after 'data source=', so it must not contain ';', which
            // separates connection-string keys.
            var strProvider = "Provider=Microsoft.JET.OLEDB.4.0;" +
                              "Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;" +
                              "data source=" + strDBFullPath;
            m_OleDbConnection.ConnectionString = strProvider;
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Opens the given connection and turns any exception into a logged ERROR; a null
        /// connection is skipped and still counts as SUCCESS. Opening a connection that is already
        /// open throws, so an overlapping call on the shared field gets ERROR here.
        /// </summary>
        private RET_TYPE ConnectDB(OleDbConnection oleDbConnection)
        {
            try{
                if (oleDbConnection != null)
                    oleDbConnection.Open();
            }
            catch(Exception ex){
                OutputDebugString("ConnectDB", ex.Message);
                return RET_TYPE.ERROR;
            }
            return RET_TYPE.SUCCESS;
        }

        /// <summary>
        /// Closes the connection with the same null and exception handling as ConnectDB; the
        /// callers' finally blocks ignore its result.
        /// </summary>
        private RET_TYPE DisconnectDB(OleDbConnection oleDbConnection)
        {
            try{
                if (oleDbConnection != null)
                    oleDbConnection.Close();
            }
            catch(Exception ex){
                OutputDebugString("DisconnectDB", ex.Message);
                return RET_TYPE.ERROR;
            }
            return RET_TYPE.SUCCESS;
        }

        /**
		 * Windows 로그온 정보 조회.
		 */
        public RET_TYPE SelectWindowsLogonInfo(ref String strUserName,
                                               ref String strPassword)
        {
            // Starts at FAIL, so when ConnectDB fails the method returns FAIL and leaves both ref
            // strings untouched.
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    // Only rows whose StorageUID is 9 are read, which is the same StorageUID that
                    // UpdateWindowsLogonInfo writes.
                    oleDbCommand.CommandText = string.Format("SELECT [ID], [PWD] FROM [WindowsLogon] " +
                                                             "WHERE [StorageUID] = {0}",
                                                             9u);
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    // With several matching rows the last one wins; with none, the ref strings
                    // keep their incoming values and the result is still SUCCESS.
                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;
                        // Columns are read by position, ID then PWD as in the SELECT list; a NULL
                        // value makes GetString throw, which ends in ERROR, possibly after
                        // strUserName was already set.
                        strUserName = oleDbDataReader.GetString(nIndex++);
                        strPassword = oleDbDataReader.GetString(nIndex++);
                    }
                    oleDbDataReader.Close();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("SelectWindowsLogonInfo", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    oleDbCommand.Dispose();
                    // Runs after both success and exception, so the shared connection is closed
                    // before the next call opens it again.
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /**
		 * 기본 어드민 계정 조회.
		 */
        public RET_TYPE SelectDefaultAdminUser(ref NiwLib.Units.User user)
        {
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    // With SELECT *, the reads below depend on the User table's column order, not
                    // on column names.
                    oleDbCommand.CommandText = string.Format("SELECT * FROM [User] WHERE UID = {0}",
                                                             5u);
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    // As with the other selects, the last matching row wins, and no match leaves
                    // user unchanged while still returning SUCCESS.
                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;
                        // The stored int is cast to uint, so -1 would become 4294967295; the enum
                        // casts on the next lines accept any integer, even one with no named
                        // member.
                        user.m_nUID = (uint)oleDbDataReader.GetInt32(nIndex++);
                        user.m_nType = (UNIT_TYPE)oleDbDataReader.GetInt32(nIndex++);
                        // A NULL text column makes GetString throw, so the result is ERROR with
                        // user only partly filled.
                        user.m_strPassword = oleDbDataReader.GetString(nIndex++);
                        user.m_strPhone = oleDbDataReader.GetString(nIndex++);
                        user.m_strEmail = oleDbDataReader.GetString(nIndex++);
                        user.m_nFuncPermission = (USER_CAP)oleDbDataReader.GetInt32(nIndex++);
                    }
                    oleDbDataReader.Close();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("SelectDefaultAdminUser", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /**
		 * 마스터 서버 네트워크 정보(포트 정보) 조회.
		 */
        public RET_TYPE SelectMasterNetworkInfo(ref NetworkInfo NetInfo)
        {
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    oleDbCommand.CommandText = string.Format("SELECT [ControlPort] FROM [MasterServer] " +
                                                             "WHERE UID = {0}",
                                                             8u);
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;
                        // Only the master control port is set; every other NetInfo field keeps its
                        // value.
                        NetInfo.m_nMasterControlPort = oleDbDataReader.GetInt32(nIndex++);
                    }
                    oleDbDataReader.Close();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("SelectMasterNetworkInfo", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /**
         * 스토리지 네트워크 정보(포트 정보) 조회.
         */
        public RET_TYPE SelectStorageNetworkInfo(ref NetworkInfo NetInfo)
        {
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    // Reads the three port columns of the StorageServer row with UID 9, the row
                    // that UpdateStorageNetworkInfo writes.
                    oleDbCommand.CommandText = string.Format("SELECT [RemotePort], [ControlPort], [MediaPort] " +
                                                             "FROM [StorageServer] " +
                                                             "WHERE UID = {0}",
                                                             9u);
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;
                        NetInfo.m_nStorageRemotePort = oleDbDataReader.GetInt32(nIndex++);
                        NetInfo.m_nStorageControlPort = oleDbDataReader.GetInt32(nIndex++);
                        NetInfo.m_nStorageMediaPort = oleDbDataReader.GetInt32(nIndex++);
                        // The reserved port is derived, not stored: a RemotePort of 4520 gives
                        // 4521.
                        NetInfo.m_nReservedPort = NetInfo.m_nStorageRemotePort + 1;
                    }
                    oleDbDataReader.Close();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("SelectStorageNetworkInfo", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /**
		 * 사용자 정보 변경.
		 */
        public RET_TYPE UpdateUser(NiwLib.Units.User user)
        {
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    // OLE DB passes stored-procedure parameters by position, so the order they are
                    // added in must match the procedure's parameter list, whatever their names.
                    oleDbCommand.CommandType = CommandType.StoredProcedure;
                    {
                        oleDbCommand.CommandText = "spUpdateUser";

                        var oleDbParameter = new OleDbParameter("@UID", OleDbType.Integer);
                        // The cast from uint to int is unchecked, so a UID above 2147483647 is
                        // sent as a negative number, e.g. 3000000000 becomes -1294967296.
                        oleDbParameter.Value = (int)user.m_nUID;
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        // The sizes 32, 32 and 64 set the longest string that each parameter
                        // passes.
                        oleDbParameter = new OleDbParameter("@Password", OleDbType.VarChar, 32);
                        oleDbParameter.Value = user.m_strPassword;
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        oleDbParameter = new OleDbParameter("@Phone", OleDbType.VarChar, 32);
                        oleDbParameter.Value = user.m_strPhone;
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        oleDbParameter = new OleDbParameter("@Email", OleDbType.VarChar, 64);
                        oleDbParameter.Value = user.m_strEmail;
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        // The USER_CAP value is passed as a 64-bit BigInt parameter.
                        oleDbParameter = new OleDbParameter("@FuncPermission", OleDbType.BigInt);
                        oleDbParameter.Value = user.m_nFuncPermission;
                        oleDbCommand.Parameters.Add(oleDbParameter);
                    }
                    // The affected-row count is discarded, so an unknown UID still returns
                    // SUCCESS.
                    oleDbCommand.ExecuteNonQuery();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("UpdateUser", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /**
		 * Windows 레지스트리 로그온 계정 변경.
		 */
        public RET_TYPE UpdateWindowsLogonInfo(string strUserName,
                                               string strPassword)
        {
            // The entry log line carries the user name but not the password.
            NIWDebug.WriteLine(string.Format("UpdateWindowsLogonInfo ID[{0}]",
                                             strUserName),
                               "NULL",
                               "NULL",
                               Level._2);

            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                NIWDebug.WriteLine("UpdateWindowsLogonInfo after ConnectDB",
                                   "NULL",
                                   "NULL",
                                   Level._2);

                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    oleDbCommand.CommandType = CommandType.StoredProcedure;
                    {
                        oleDbCommand.CommandText = "spUpdateWindowsLogonToWL";

                        var oleDbParameter = new OleDbParameter("@StorageUID", OleDbType.Integer);
                        oleDbParameter.Value = 9; // WindowsLogon UID : 9
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        oleDbParameter = new OleDbParameter("@ID", OleDbType.VarChar, 32);
                        oleDbParameter.Value = strUserName;
                        oleDbCommand.Parameters.Add(oleDbParameter);

                        oleDbParameter = new OleDbParameter("@PWD", OleDbType.VarChar, 32);
                        oleDbParameter.Value = strPassword;
                        oleDbCommand.Parameters.Add(oleDbParameter);
                    }
                    // The affected-row count is ignored, so SUCCESS does not mean a row was
                    // changed.
                    oleDbCommand.ExecuteNonQuery();

                    NIWDebug.WriteLine("UpdateWindowsLogonInfo after ExecuteNonQuery",
                                       "NULL",
                                       "NULL",
                                       Level._2);

                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("UpdateWindowsLogonInfo", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    DisconnectDB(m_OleDbConnection);
                }
            }

            // Runs on every path, so the log also shows FAIL when the connection never opened.
            NIWDebug.WriteLine(string.Format("UpdateWindowsLogonInfo return [{0}]", (RET_TYPE)nResult),
                               "NULL",
                               "NULL",
                               Level._2);

            return (RET_TYPE)nResult;
        }

        public RET_TYPE UpdateStorageNetworkInfo(NetworkInfo NetInfo)
        {
            var nResult = (int)RET_TYPE.FAIL;
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.SUCCESS)
            {
                var oleDbCommand = new OleDbCommand();
                try{
                    oleDbCommand.Connection = m_OleDbConnection;
                    // OLE DB '?' placeholders are positional: the four parameters below must be
                    // added in exactly this order, and their names are ignored.
                    var strStatement =
                        "UPDATE [StorageServer] SET [RemotePort] = ?, [ControlPort] = ?, " +
                        "[MediaPort] = ? WHERE [UID] = ?";
                    oleDbCommand.CommandText = strStatement;

                    var oleDbParameter = new OleDbParameter("@RemotePort", OleDbType.Integer);
                    oleDbParameter.Value = NetInfo.m_nStorageRemotePort;
                    oleDbCommand.Parameters.Add(oleDbParameter);

                    oleDbParameter = new OleDbParameter("@ControlPort", OleDbType.Integer);
                    oleDbParameter.Value = NetInfo.m_nStorageControlPort;
                    oleDbCommand.Parameters.Add(oleDbParameter);

                    oleDbParameter = new OleDbParameter("@MediaPort", OleDbType.Integer);
                    oleDbParameter.Value = NetInfo.m_nStorageMediaPort;
                    oleDbCommand.Parameters.Add(oleDbParameter);

                    oleDbParameter = new OleDbParameter("@UID", OleDbType.Integer);
                    // UID 9 is the row SelectStorageNetworkInfo reads; m_nReservedPort is not
                    // written because it is derived from RemotePort on read.
                    oleDbParameter.Value = 9;
                    oleDbCommand.Parameters.Add(oleDbParameter);

                    oleDbCommand.ExecuteNonQuery();
                    nResult = (int)RET_TYPE.SUCCESS;
                }
                catch(Exception ex){
                    OutputDebugString("UpdateStorageNetworkInfo", ex.Message);
                    nResult = (int)RET_TYPE.ERROR;
                }
                finally{
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return (RET_TYPE)nResult;
        }

        /// <summary>
        /// Wraps the method name and exception message into one marked line and writes it at
        /// Level._2, the same level as the class's other trace lines.
        /// </summary>
        protected void OutputDebugString(string strMethod,
                                         string strMsg)
        {
            var strText = string.Format("### DllADOMan::SystemControl::{0} [{1}] ###\n",
                                        strMethod,
                                        strMsg);
            NIWDebug.WriteLine(strText,
                               "NULL", 
                               "NULL",
                               Level._2);
        }
    }
}
