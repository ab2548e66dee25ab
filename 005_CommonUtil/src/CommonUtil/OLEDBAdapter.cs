/*
 * Reads and writes system settings in a Jet database through one OleDbConnection that lives as
 * long as the object. CreateDBWithFullPath must run first to give that connection its connection
 * string. Each public method then opens the connection through ConnectDB, runs one query or stored
 * procedure, and closes it through DisconnectDB in a finally block, so the connection is closed
 * between calls and the next open can succeed. Results come back as RET_TYPE: RET_DB_FAIL when the
 * connection cannot open, RET_INTERNAL_FAIL when the command throws, and RET_SUCCESS otherwise.
 * Errors are logged through OutputDebugString instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.Data.OleDb;
using System.Text;

using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using NiwLib.OleDb;
using NiwLib.Utility;

using NiwLib.NiwInfo;

namespace CommonUtil
{
    public class OLEDBAdapter
    {
        /// <summary>
        /// Shared by every method; opening it while it is already open throws, so calls on one
        /// instance must not overlap.
        /// </summary>
        private readonly OleDbConnection m_OleDbConnection;

        public OLEDBAdapter()
        {
            m_OleDbConnection = new OleDbConnection();
        }

        /// <summary>
        /// Only builds and assigns the connection string for the database file at strDBFullPath; no
        /// file is created or opened here, and the result is always RET_SUCCESS.
        /// </summary>
        public RET_TYPE CreateDBWithFullPath(string strDBFullPath)
        {
            // Closes any open connection first, because the connection string cannot be changed
            // while the connection is open.
            m_OleDbConnection.Dispose();

            // The Jet 4.0 OLE DB provider loads only in 32-bit processes.
            string strConnectionString = "Provider=Microsoft.JET.OLEDB.4.0;Jet OLEDB:Database Password=YOUR_DB_PASSWORD;data source=" + strDBFullPath;
            m_OleDbConnection.ConnectionString = strConnectionString;

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// A null connection counts as success without opening anything. An open failure is logged
        /// and gives RET_INTERNAL_FAIL; callers only test for RET_SUCCESS, so they then return
        /// RET_DB_FAIL.
        /// </summary>
        private RET_TYPE ConnectDB(OleDbConnection oleDbConnection)
        {
            try
            {
                if (oleDbConnection != null)
                    oleDbConnection.Open();
            }
            catch (Exception ex)
            {
                OutputDebugString(1, "ConnectDB", ex.Message);
                return RET_TYPE.RET_INTERNAL_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// A close failure is logged, but no caller uses the returned value.
        /// </summary>
        private RET_TYPE DisconnectDB(OleDbConnection oleDbConnection)
        {
            try
            {
                if (oleDbConnection != null)
                    oleDbConnection.Close();
            }
            catch (Exception ex)
            {
                OutputDebugString(1, "DisconnectDB", ex.Message);
                return RET_TYPE.RET_INTERNAL_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reads ID and PWD, by position, for the row whose StorageUID is LOCAL_STORAGE_UID. With
        /// several rows the last one wins; with none the ref strings stay as passed in and
        /// RET_SUCCESS is still returned. A NULL column makes GetString throw and gives
        /// RET_INTERNAL_FAIL, possibly after strUserName was already set.
        /// </summary>
        public RET_TYPE SelectWindowsLogonInfo(ref string strUserName, ref string strPassword)
        {
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;

                    oleDbCommand.CommandText = string.Format(
                        "SELECT [ID], [PWD] " +
                        "FROM [WindowsLogon] " +
                        "WHERE [StorageUID] = {0}",
                        DEF_NETWORK.LOCAL_STORAGE_UID
                    );

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nColumnOffset = 0;

                        strUserName = oleDbDataReader.GetString(nColumnOffset++);
                        strPassword = oleDbDataReader.GetString(nColumnOffset++);
                    }

                    oleDbDataReader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectWindowsLogonInfo", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    if (oleDbCommand != null)
                        oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// SELECT * is read by ordinal, so the User table's first six columns must be UID, type,
        /// password, phone, email and function permission in that order, with integers where
        /// GetInt32 is used. Rows that are missing or repeated are handled as in
        /// SelectWindowsLogonInfo.
        /// </summary>
        public RET_TYPE SelectDefaultAdminUser(ref User user)
        {
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;

                    oleDbCommand.CommandText = string.Format(
						"SELECT * FROM [User] " +
						"WHERE UID = {0}",
						DEF_NETWORK.DEFAULT_ADMIN_UID
					);

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nColumnOffset = 0;

						user.m_nUID = (uint)oleDbDataReader.GetInt32(nColumnOffset++);
						user.m_nType = (UNIT_TYPE)oleDbDataReader.GetInt32(nColumnOffset++);
						user.m_strPassword = oleDbDataReader.GetString(nColumnOffset++);
						user.m_strPhone = oleDbDataReader.GetString(nColumnOffset++);
                        user.m_strEmail = oleDbDataReader.GetString(nColumnOffset++);
                        user.m_nFuncPermission = (USER_CAP)oleDbDataReader.GetInt32(nColumnOffset++);
                    }

                    oleDbDataReader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectDefaultAdminUser", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    if (oleDbCommand != null)
                        oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Reads only ControlPort into m_nMasterControlPort, from the row whose UID is one less
        /// than LOCAL_STORAGE_UID; other NetInfo fields are left untouched.
        /// </summary>
        public RET_TYPE SelectMasterNetworkInfo(ref NetworkInfo NetInfo)
        {
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;

                    oleDbCommand.CommandText = string.Format(
                        "SELECT [ControlPort] " +
                        "FROM [MasterServer] " +
                        "WHERE UID = {0}",
                        DEF_NETWORK.LOCAL_STORAGE_UID-1
                    );

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nColumnOffset = 0;

                        NetInfo.m_nMasterControlPort = oleDbDataReader.GetInt32(nColumnOffset++);
                    }

                    oleDbDataReader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectMasterNetworkInfo", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    if (oleDbCommand != null)
                        oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Fills the three storage ports from the StorageServer row of LOCAL_STORAGE_UID in the
        /// column order RemotePort, ControlPort, MediaPort.
        /// </summary>
        public RET_TYPE SelectStorageNetworkInfo(ref NetworkInfo NetInfo)
        {
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;

                    oleDbCommand.CommandText = string.Format(
                        "SELECT [RemotePort], [ControlPort], [MediaPort] " +
                        "FROM [StorageServer] " +
                        "WHERE UID = {0}",
                        DEF_NETWORK.LOCAL_STORAGE_UID
                    );

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nColumnOffset = 0;

                        NetInfo.m_nStorageRemotePort = oleDbDataReader.GetInt32(nColumnOffset++);
                        NetInfo.m_nStorageControlPort = oleDbDataReader.GetInt32(nColumnOffset++);
                        NetInfo.m_nStorageMediaPort = oleDbDataReader.GetInt32(nColumnOffset++);
                        // The reserved port has no column; it is derived from the remote port plus
                        // one, e.g. RemotePort 5000 gives 5001.
                        NetInfo.m_nReservedPort = NetInfo.m_nStorageRemotePort + 1;
                    }

                    oleDbDataReader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectStorageNetworkInfo", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    if (oleDbCommand != null)
                        oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        

        /// <summary>
        /// Runs spUpdateUser with the user's UID, password, phone, email and function permission.
        /// OLE DB binds parameters by position, not by name, so the order of the Add calls must
        /// match the procedure's parameter order.
        /// </summary>
        public RET_TYPE UpdateUser(User user)
        {
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;
Debug.WriteLine("##### 1");
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();
Debug.WriteLine("##### 2");
                try
                {
Debug.WriteLine("##### 3");
                    oleDbCommand.Connection = m_OleDbConnection;
                    oleDbCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    oleDbCommand.CommandText = "spUpdateUser";
Debug.WriteLine("##### 4");
                    OleDbParameter parameter = new OleDbParameter("@UID", OleDbType.Integer);
                    parameter.Value = (int)user.m_nUID;
                    oleDbCommand.Parameters.Add(parameter);
Debug.WriteLine("##### 5");
                    parameter = new OleDbParameter("@Password", OleDbType.VarChar, 32);
                    parameter.Value = user.m_strPassword;
                    oleDbCommand.Parameters.Add(parameter);
Debug.WriteLine("##### 6");
                    parameter = new OleDbParameter("@Phone", OleDbType.VarChar, 32);
                    parameter.Value = user.m_strPhone;
                    oleDbCommand.Parameters.Add(parameter);
Debug.WriteLine("##### 7");
                    parameter = new OleDbParameter("@Email", OleDbType.VarChar, 64);
                    parameter.Value = user.m_strEmail;
                    oleDbCommand.Parameters.Add(parameter);
Debug.WriteLine("##### 8");
                    parameter = new OleDbParameter("@FuncPermission", OleDbType.BigInt);
                    parameter.Value = user.m_nFuncPermission;
                    oleDbCommand.Parameters.Add(parameter);
Debug.WriteLine("##### 9");
                    // The affected row count is ignored, so an unknown UID still gives
                    // RET_SUCCESS.
                    oleDbCommand.ExecuteNonQuery();
Debug.WriteLine("##### 10");
                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateUser", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Stores the Windows logon ID and password for LOCAL_STORAGE_UID through
        /// spUpdateWindowsLogonToWL, binding StorageUID, ID and PWD in that positional order. The
        /// user name and the result are logged; the password is not.
        /// </summary>
        public RET_TYPE UpdateWindowsLogonInfo(string strUserName, string strPassword)
        {
            NVRUtil.OutputDebugString(1, this, string.Format("UpdateWindowsLogonInfo ID[{0}]", strUserName));

            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NVRUtil.OutputDebugString(1, this, "UpdateWindowsLogonInfo after ConnectDB");

                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;
                    oleDbCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    oleDbCommand.CommandText = "spUpdateWindowsLogonToWL";

                    OleDbParameter parameter = new OleDbParameter("@StorageUID", OleDbType.Integer);
                    parameter.Value = (int)DEF_NETWORK.LOCAL_STORAGE_UID;
                    oleDbCommand.Parameters.Add(parameter);

                    parameter = new OleDbParameter("@ID", OleDbType.VarChar, 32);
                    parameter.Value = strUserName;
                    oleDbCommand.Parameters.Add(parameter);

                    parameter = new OleDbParameter("@PWD", OleDbType.VarChar, 32);
                    parameter.Value = strPassword;
                    oleDbCommand.Parameters.Add(parameter);

                    // The affected row count is ignored here as well.
                    oleDbCommand.ExecuteNonQuery();

                    NVRUtil.OutputDebugString(1, this, "UpdateWindowsLogonInfo after ExecuteNonQuery");
                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateWindowsLogonInfo", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            NVRUtil.OutputDebugString(1, this, string.Format("UpdateWindowsLogonInfo return [{0}]", nRet)); 
            return nRet;
        }

        /// <summary>
        /// Writes the remote, control and media ports to the StorageServer row of
        /// LOCAL_STORAGE_UID. m_nReservedPort is not written, because SelectStorageNetworkInfo
        /// recomputes it from RemotePort. The values are concatenated into the SQL text as numbers
        /// instead of being passed as parameters.
        /// </summary>
        public RET_TYPE UpdateStorageNetworkInfo(NetworkInfo NetInfo)
        {            
            RET_TYPE nRet = RET_TYPE.RET_DB_FAIL;
            
            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                OleDbCommand oleDbCommand = new OleDbCommand();

                try
                {
                    oleDbCommand.Connection = m_OleDbConnection;

                    string query = "UPDATE [StorageServer] " +
                                    "SET [RemotePort] = " + NetInfo.m_nStorageRemotePort + ", [ControlPort] = " + NetInfo.m_nStorageControlPort + ", [MediaPort] = " + NetInfo.m_nStorageMediaPort +
                                    " WHERE [UID] = " + DEF_NETWORK.LOCAL_STORAGE_UID;
                    oleDbCommand.CommandText = query;
                
                    // A missing row still gives RET_SUCCESS, since the row count is not checked.
                    oleDbCommand.ExecuteNonQuery();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateStorageNetworkInfo", ex.Message);
                    nRet = RET_TYPE.RET_INTERNAL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }
            return nRet;
        }

        /// <summary>
        /// E.g. ("ConnectDB", "file not found") logs "SystemControl::ConnectDB [file not found]
        /// ###" followed by a newline.
        /// </summary>
        protected void OutputDebugString(int level, string strMethod, string strMsg)
        {
          string strOutputDebugString = string.Format("SystemControl::{0} [{1}] ###\n",
                                                        strMethod, strMsg);
          NVRUtil.OutputDebugString(level, this, strOutputDebugString);
        }
    }

    
}
