/*
 * Connects the inherited ADOManager operations to a SQL Server instance through one SqlConnection
 * held per adapter. CreateDB sets that connection's string and starts the instance's Windows
 * service if needed. It then attaches the newest database files, replaces an older attached copy,
 * or keeps a current one. The query methods open the shared connection and let a Get...SP helper
 * pick a stored procedure from the QUERY_MODE and add its parameters. They execute it, map result
 * columns by position into unit objects, and close the connection in finally. Only CreateDB sets
 * the connection string, so it must run first, and calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib;
using NiwLib.NiwInfo;

namespace DllDBMan
{
    /// <summary>
    /// Every select, insert, update and delete override returns a RET_TYPE instead of throwing. If
    /// the connection fails to open, the method keeps its initial RET_ERROR. An exception while the
    /// command runs is logged at fatal level and becomes RET_SQL_FAIL. RET_SUCCESS is set only
    /// after the command has finished, so callers can tell "could not connect" apart from "query
    /// failed".
    /// </summary>
    class SQLDBAdapter : ADOManager
    {
        /// <summary>
        /// Every method uses this one connection. It is readonly, so the object never changes, but
        /// CreateDB assigns its ConnectionString and it is opened and closed around each operation.
        /// SqlConnection.Open throws on a connection that is already open, which is why each method
        /// closes it in finally before the next one opens it.
        /// </summary>
        private readonly SqlConnection m_sqlConnection;

        /// <summary>
        /// Creates the connection with no connection string, so opening it fails in ConnectDB until
        /// CreateDB has assigned one.
        /// </summary>
        public SQLDBAdapter()
        {
            m_sqlConnection = new SqlConnection();
        }

        /// <summary>
        /// Prepares the server and the named database. strDBName selects which database to check
        /// and install, while the connection string is built from the inherited DBName property.
        /// Returns RET_ERROR when the service step fails, otherwise whatever CreateNIWDB reports,
        /// which is RET_SUCCESS or RET_ERROR.
        /// </summary>
        public override RET_TYPE CreateDB(string strDBName)
        {
            // Targets the local named instance with SQL authentication. The database= part takes
            // DBName as it is at this moment, and later changes to DBName do not change this
            // string.
            string strDB = "server=.\\NIW_SQLEXPRESS;uid=sa;pwd=YOUR_SA_PASSWORD;database=" + DBName;
            m_sqlConnection.ConnectionString = strDB;

            // The service has to be running before any connection attempt. When it is missing,
            // StartSQLService returns RET_SQL_SERVICE_EMPTY, and this method turns that into the
            // more general RET_ERROR.
            if (StartSQLService() == RET_TYPE.RET_SUCCESS)
            {
                return CreateNIWDB(strDBName);
            }

            return RET_TYPE.RET_ERROR;
        }

        /// <summary>
        /// Moves the instance's Windows service toward running according to its current status.
        /// Stopped or stopping gets Start, paused or pausing gets Continue, and any other status is
        /// left alone. Start and Continue only send the request and nothing here waits for Running,
        /// so a following ConnectDB can still fail while the service is coming up.
        /// </summary>
        private RET_TYPE StartSQLService()
        {
            try
            {
                // SQL Server registers a named instance's service as MSSQL$ followed by the
                // instance name. The using block releases the controller's handle on every path,
                // including the exception path.
                using (System.ServiceProcess.ServiceController svcController = new System.ServiceProcess.ServiceController("MSSQL$NIW_SQLEXPRESS"))
                {
                    if (svcController.Status.Equals(System.ServiceProcess.ServiceControllerStatus.Stopped) ||
                        svcController.Status.Equals(System.ServiceProcess.ServiceControllerStatus.StopPending))
                    {
                        Console.WriteLine("Starting the SQL Service...");
                        // Start throws InvalidOperationException when the service cannot be
                        // started, so that failure lands in the same catch as a missing service
                        // and is reported the same way.
                        svcController.Start();
                    }
                    else if (svcController.Status.Equals(System.ServiceProcess.ServiceControllerStatus.Paused) ||
                        svcController.Status.Equals(System.ServiceProcess.ServiceControllerStatus.PausePending))
                    {
                        Console.WriteLine("Starting the SQL Service...");
                        // Continue resumes a paused service instead of starting it.
                        svcController.Continue();
                    }
                    else
                    {
                        // Covers Running and the start-pending and continue-pending states, and
                        // sends no request.
                        Console.WriteLine("SQL Service is running.");
                    }
                    // Refresh reloads the controller's cached Status, which is not inspected
                    // afterwards. A success result therefore means only that a request was sent or
                    // none was needed.
                    svcController.Refresh();
                }
            }
            catch (System.InvalidOperationException e)
            {
                // Reading Status for a service name that is not installed throws
                // InvalidOperationException, and that is the case this catch reports. The console
                // text is the same whatever caused the exception. Other exception types are not
                // caught here and reach CreateDB's caller.
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "StartSQLService", e.Message);
                Console.WriteLine("NIW_SQLEXPRESS does not exist.");
                return RET_TYPE.RET_SQL_SERVICE_EMPTY;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Chooses among three outcomes for strDBName. If it is not attached, the latest files are
        /// attached. If it is attached but older, it is dropped and the latest files are attached.
        /// If it is attached and current, nothing changes. Each step opens and closes the shared
        /// connection itself, so the steps run strictly one after another. Any failed step,
        /// including a failed version check, ends in RET_ERROR.
        /// </summary>
        private RET_TYPE CreateNIWDB(string strDBName)
        {
            string strLatestDBVersion;
            // GetLatestDBVersion returns success on every path, so this branch is always taken.
            // strLatestDBVersion is the file base name, used both for the comparison and for the
            // .mdf and _log.LDF paths.
            if (GetLatestDBVersion(out strLatestDBVersion, strDBName) == RET_TYPE.RET_SUCCESS)
            {
                // This assignment does not change m_sqlConnection.ConnectionString, which CreateDB
                // already built. It only changes what the inherited DBName property returns from
                // now on.
                DBName = "master";
                // Only RET_SUCCESS means the database exists. RET_ERROR (not found, or the
                // connection failed) and RET_SQL_FAIL (query error) both lead to the not-exists
                // branch, which then tries to attach the files.
                if (CheckExistDB(strDBName) == RET_TYPE.RET_SUCCESS)
                {
                    string strReport = string.Format("NIW DBManager : {0}가 이미 존재합니다.\n", strDBName);
                    System.Diagnostics.Debug.WriteLine(strReport);
                    bool bLatest;
                    // If the version query fails, none of the inner returns run. Control falls
                    // through to the final RET_ERROR without dropping or attaching anything.
                    if (IsLatestDBVersion(strLatestDBVersion, out bLatest, strDBName) == RET_TYPE.RET_SUCCESS)
                    {
                        // bLatest is false only when the INI name sorts after the attached file's
                        // name; the comparison rule is in IsLatestDBVersion.
                        if (bLatest == false)
                        {
                            strReport = string.Format("NIW DBManager : 현재 {0}가 구 버전입니다.\n", strDBName);
                            System.Diagnostics.Debug.WriteLine(strReport);
                            // The old database is dropped first because CREATE DATABASE fails
                            // while the name is still in use. If the drop succeeds and the attach
                            // then fails, the database is left absent and RET_ERROR is returned.
                            if (DeleteDB(strDBName) == RET_TYPE.RET_SUCCESS)
                            {
                                strReport = string.Format("NIW DBManager : 구 버전 {0}를 삭제했습니다.\n", strDBName);
                                System.Diagnostics.Debug.WriteLine(strReport);
                                if (MakeDBFromMDF(strLatestDBVersion, strDBName) == RET_TYPE.RET_SUCCESS)
                                {
                                    strReport = string.Format("NIW DBManager : 최신버전의 {0}를 설치했습니다.\n", strDBName);
                                    System.Diagnostics.Debug.WriteLine(strReport);
                                    return RET_TYPE.RET_SUCCESS;
                                }
                                else
                                {
                                    strReport = string.Format("NIW DBManager : 최신버전 {0}의 설치를 실패했습니다.\n", strDBName);
                                    System.Diagnostics.Debug.WriteLine(strReport);
                                    return RET_TYPE.RET_ERROR;
                                }
                            }
                            else
                            {
                                // A failed drop leaves the older database attached as it was.
                                strReport = string.Format("NIW DBManager : 구 버전 {0}의 삭제를 실패했습니다.\n", strDBName);
                                System.Diagnostics.Debug.WriteLine(strReport);
                                return RET_TYPE.RET_ERROR;
                            }
                        }
                        else
                        {
                            // The attached database is already current, so nothing is changed and
                            // success is reported.
                            strReport = string.Format("NIW DBManager : 최신 버전의 {0}가 이미 존재합니다.\n", strDBName);
                            System.Diagnostics.Debug.WriteLine(strReport);
                            return RET_TYPE.RET_SUCCESS;
                        }
                    }
                }
                else
                {
                    // Reached whenever CheckExistDB returned anything but RET_SUCCESS, so a failed
                    // connection is handled like a missing database. If the connection still
                    // cannot open, MakeDBFromMDF returns RET_ERROR and this path fails too.
                    string strReport = string.Format("NIW DBManager : {0}가 존재하지 않습니다.\n", strDBName);
                    System.Diagnostics.Debug.WriteLine(strReport);
                    if (MakeDBFromMDF(strLatestDBVersion, strDBName) == RET_TYPE.RET_SUCCESS)
                    {
                        strReport = string.Format("NIW DBManager : 최신버전의 {0}를 설치했습니다.\n", strDBName);
                        System.Diagnostics.Debug.WriteLine(strReport);
                        return RET_TYPE.RET_SUCCESS;
                    }
                    else
                    {
                        // There is no return here, so control continues to the final RET_ERROR.
                        strReport = string.Format("NIW DBManager : 최신버전 {0}의 설치를 실패했습니다.\n", strDBName);
                        System.Diagnostics.Debug.WriteLine(strReport);
                    }
                }
            }

            // The shared failure result for a failed attach, a failed version check, and every
            // path that did not return above.
            return RET_TYPE.RET_ERROR;
        }

        /// <summary>
        /// Reads the expected data-file base name for the two known database names from the common
        /// INI section, with a separate key for each. For any other name strDBVersion keeps the
        /// value assigned above. The method returns RET_SUCCESS on every path, so callers cannot
        /// use its result to detect an unknown name or a missing key.
        /// </summary>
        private RET_TYPE GetLatestDBVersion(out string strDBVersion, string strDBName)
        {
            strDBVersion = "";
            // 최신버전을 얻어옴
            if (strDBName == "NIW_DB")
            {
                // The value is never parsed as a number. IsLatestDBVersion compares it as text
                // against the attached file's name, and MakeDBFromMDF appends .mdf and _log.LDF to
                // it.
                strDBVersion = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "DBVersion");
            }
            else if (strDBName == "NIW_SS_DB")
            {
                strDBVersion = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, "SSDBVersion");
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Prepares a name for use inside square brackets, the way MakeDBFromMDF and DeleteDB wrap
        /// it. T-SQL escapes ] there by doubling it, so "a]b" becomes "a]]b" and is written as
        /// [a]]b]. Null is treated as an empty string.
        /// </summary>
        private static string EscapeIdentifier(string strName)
        {
            return (strName ?? "").Replace("]", "]]");
        }

        /// <summary>
        /// Prepares a value for use inside a single-quoted T-SQL literal by doubling each quote.
        /// For example, "it's" becomes "it''s", which the server reads back as one quote. Null is
        /// treated as an empty string.
        /// </summary>
        private static string EscapeLiteral(string strValue)
        {
            return (strValue ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Counts the rows in master.dbo.sysdatabases that carry this name, and returns RET_SUCCESS
        /// only when there is exactly one. A count of zero or a failed connection leaves RET_ERROR,
        /// and an exception during the query gives RET_SQL_FAIL. The connection is closed again
        /// before returning whenever it was opened. DeleteDB relies on that, because it opens the
        /// connection again right after this call.
        /// </summary>
        private RET_TYPE CheckExistDB(string strDBName)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                try
                {
                    //SELECT COUNT(name) FROM master.dbo.sysdatabases WHERE name = N'NIW_DB'
                    string strQuery;
                    // The name travels as a parameter, so it needs no escaping here, unlike the
                    // DDL statements below that put names into the text.
                    strQuery = "SELECT COUNT(name) FROM master.dbo.sysdatabases WHERE name = @DBName";
                    using (SqlCommand sqlCommand = new SqlCommand(strQuery, m_sqlConnection))
                    {
                        // DBNull.Value is how ADO.NET sends SQL NULL. A NULL name matches no row
                        // under "=", so the count comes back as 0.
                        sqlCommand.Parameters.AddWithValue("@DBName", (object)strDBName ?? DBNull.Value);
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        int nCount = 0;
                        // COUNT returns exactly one row even when nothing matches, so this Read
                        // has a row, and GetInt32 takes the count from column 0.
                        reader.Read();
                        nCount = reader.GetInt32(0);
                        // Database names are unique on a server, so the count is 0 or 1, and only
                        // 1 counts as present.
                        if (nCount == 1)
                        {
                            ret = RET_TYPE.RET_SUCCESS;
                        }
                        
                        reader.Close();
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "CheckExistDB", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    // Closing here frees the shared connection for the next method to open.
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads the physical .mdf path recorded for strDBName and cuts out the part from the
        /// database name up to ".mdf". It compares that with strSQLDataFile, the base name read
        /// from the INI settings. bLatest starts true and becomes false only when the INI name
        /// sorts after the attached one. The method returns RET_SUCCESS when the comparison ran,
        /// RET_ERROR if the connection did not open, and RET_SQL_FAIL on any exception. In both
        /// failure cases bLatest stays true.
        /// </summary>
        private RET_TYPE IsLatestDBVersion(string strSQLDataFile, out bool bLatest, string strDBName)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            bLatest = true;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                try
                {
                    //SELECT filename FROM master.dbo.sysdatabases WHERE name = N'NIW_DB' -> 'C:\Program Files (x86)\Microsoft SQL Server\MSSQL10.MSSQLSERVER\MSSQL\DATA\NIW_DB.mdf'
                    string strQuery;
                    // sysdatabases.filename holds the full path of the database's primary data
                    // file.
                    strQuery = "SELECT filename FROM master.dbo.sysdatabases WHERE name = @DBName";
                    using (SqlCommand sqlCommand = new SqlCommand(strQuery, m_sqlConnection))
                    {
                        sqlCommand.Parameters.AddWithValue("@DBName", (object)strDBName ?? DBNull.Value);
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        // If no row matches, Read returns false and the GetString below throws,
                        // which the catch turns into RET_SQL_FAIL.
                        reader.Read();
                        string strCurrentVersion = reader.GetString(0);
                        reader.Close();

                        // For example, with the path D:\Data\Main_DB_105.mdf and strDBName
                        // "Main_DB", nFirstIndex points at "Main_DB" and nLastIndex at ".mdf".
                        // IndexOf finds the first occurrence, so a folder with the same name
                        // earlier in the path would become the start. If the name does not appear
                        // at all, IndexOf returns -1, Substring throws, and the result is
                        // RET_SQL_FAIL.
                        int nFirstIndex = strCurrentVersion.IndexOf(strDBName);
                        int nLastIndex = strCurrentVersion.IndexOf(".mdf");

                        // Continuing the example, this gives "Main_DB_105": the file name without
                        // its extension, in the same form as the INI value.
                        string strCurVersion = strCurrentVersion.Substring(nFirstIndex, nLastIndex - nFirstIndex);
                        // A longer name counts as newer, so numeric suffixes of different width
                        // compare correctly. INI "Main_DB_1000" (12 chars) against attached
                        // "Main_DB_999" (11 chars) gives bLatest false. With equal lengths the
                        // text decides: "Main_DB_110" against "Main_DB_105" gives CompareTo > 0,
                        // so again bLatest is false. A shorter INI name, or an equal-length one
                        // that does not sort after, leaves the attached copy counted as current.
                        if (strSQLDataFile.Length > strCurVersion.Length ||
                            (strSQLDataFile.Length == strCurVersion.Length && strSQLDataFile.CompareTo(strCurVersion) > 0))
                        {
                            bLatest = false;
                        }
                        else
                        {
                            bLatest = true;
                        }

                        // Success means only that the comparison ran; the answer itself is in
                        // bLatest.
                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "IsLatestDBVersion", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Attaches existing data and log files under the name strDBName with CREATE DATABASE ...
        /// FOR ATTACH. Both files are taken from the server's default data directory, named
        /// strSQLDataFile plus ".mdf" and strSQLDataFile plus "_log.LDF". RET_ERROR means the
        /// connection did not open. RET_SQL_FAIL covers any server error, such as missing files or
        /// a name already in use.
        /// </summary>
        private RET_TYPE MakeDBFromMDF(string strSQLDataFile, string strDBName)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                try
                {
                    //CREATE DATABASE NIW_DB ON (FILENAME = 'C:\Program Files (x86)\Microsoft SQL Server\MSSQL10.MSSQLSERVER\MSSQL\DATA\NIW_DB@' build number'.mdf'),
                    //   (FILENAME = 'C:\Program Files (x86)\Microsoft SQL Server\MSSQL10.MSSQLSERVER\MSSQL\DATA\NIW_DB@' build number'_log.LDF') FOR ATTACH
                    string strSQLDataPath = "";
                    // GetSQLDataPath runs on the connection opened just above and neither opens
                    // nor closes it, so it has to sit between ConnectDB and DisconnectDB. Its
                    // return code is not examined here. If it fails, strSQLDataPath keeps the
                    // value it had before the call and the attach is still attempted.
                    GetSQLDataPath(ref strSQLDataPath);

                    string strQuery;
                    // A database name cannot be a parameter in CREATE DATABASE, so the name and
                    // the file paths are written into the text. The name is escaped for brackets
                    // and each path part for quotes. With path D:\SQL\DATA\ and file Main_DB_110,
                    // this builds: CREATE DATABASE [Main_DB] ON (FILENAME =
                    // 'D:\SQL\DATA\Main_DB_110.mdf'), (FILENAME =
                    // 'D:\SQL\DATA\Main_DB_110_log.LDF') FOR ATTACH.
                    strQuery = string.Format("CREATE DATABASE [{0}] ON (FILENAME = '{1}{2}.mdf'), (FILENAME = '{3}{4}_log.LDF') FOR ATTACH",
                        EscapeIdentifier(strDBName), EscapeLiteral(strSQLDataPath), EscapeLiteral(strSQLDataFile), EscapeLiteral(strSQLDataPath), EscapeLiteral(strSQLDataFile));
                    using (SqlCommand sqlCommand = new SqlCommand(strQuery, m_sqlConnection))
                    {
                        // RET_SUCCESS is set only once the server has accepted the attach.
                        sqlCommand.ExecuteNonQuery();
                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "MakeDBFromMDF", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Finds the server's default data directory as the folder that holds master's primary
        /// file, including the trailing backslash. It uses m_sqlConnection as it is and expects it
        /// to be open already. Failures are logged and returned as RET_SQL_FAIL, and strSQLDataPath
        /// is then left unchanged.
        /// </summary>
        private RET_TYPE GetSQLDataPath(ref string strSQLDataPath)
        {
            RET_TYPE ret = RET_TYPE.RET_SUCCESS;

            try
            {
                // database_id 1 is master and file_id 1 is its primary data file. CHARINDEX finds
                // "master.mdf" in the lower-cased path, and SUBSTRING keeps everything before it.
                // For D:\SQL\DATA\master.mdf the "m" is at position 13, so SUBSTRING(..., 1, 12)
                // yields D:\SQL\DATA\. If the file name is not found, CHARINDEX gives 0, the
                // length becomes -1, and the server raises an error.
                using (SqlCommand sqlCommand = new SqlCommand("SELECT SUBSTRING(physical_name, 1, CHARINDEX(N'master.mdf', LOWER(physical_name)) - 1) FROM master.sys.master_files WHERE database_id = 1 AND file_id = 1", m_sqlConnection))
                {
                    SqlDataReader reader = sqlCommand.ExecuteReader();
                    // The filter matches at most one row, and the loop keeps the last value read.
                    // When there is no row, the ref argument is left as it was passed in.
                    while (reader.Read())
                    {
                        strSQLDataPath = reader.GetString(0);
                    }
                    reader.Close();
                }
            }
            catch (Exception e)
            {
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "GetSQLDataPath", e.Message);
                ret = RET_TYPE.RET_SQL_FAIL;
            }
            
            return ret;
        }

        /// <summary>
        /// Drops strDBName if CheckExistDB finds it. A database that is not found returns RET_ERROR
        /// without sending a drop, and a failed drop returns RET_SQL_FAIL. CheckExistDB closes the
        /// shared connection before returning, which lets this method open it again right away.
        /// </summary>
        private RET_TYPE DeleteDB(string strDBName)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (CheckExistDB(strDBName) == RET_TYPE.RET_SUCCESS)
            {
                if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
                {
                    try
                    {
                        string strQuery;
                        // The name cannot be a parameter in DROP DATABASE, so it is bracketed and
                        // escaped: "a]b" becomes DROP DATABASE [a]]b]. Server errors, such as the
                        // database still being in use, are caught below as RET_SQL_FAIL.
                        strQuery = string.Format("DROP DATABASE [{0}]", EscapeIdentifier(strDBName));
                        using (SqlCommand sqlCommand = new SqlCommand(strQuery, m_sqlConnection))
                        {
                            sqlCommand.ExecuteNonQuery();
                        }
                        ret = RET_TYPE.RET_SUCCESS;
                    }
                    catch (Exception e)
                    {
                        OutputDebugString(TraceLevel.TraceLevel_Fatal, "DeleteDB", e.Message);
                        ret = RET_TYPE.RET_SQL_FAIL;
                    }
                    finally
                    {
                        DisconnectDB(m_sqlConnection);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Opens the connection and turns any exception into RET_SQL_SERVICE_EMPTY after logging
        /// it. Such exceptions include an unset connection string, an unreachable server and an
        /// already open connection. A null argument is skipped and reported as success. Callers
        /// only compare the result with RET_SUCCESS, so a failed open makes them return their
        /// initial RET_ERROR.
        /// </summary>
        private RET_TYPE ConnectDB(SqlConnection sqlConnection)
        {
            try
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Open();
                }
            }
            catch (Exception e)
            {
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "ConnectDB", e.Message);
                return RET_TYPE.RET_SQL_SERVICE_EMPTY;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Closes the connection and logs any exception as RET_SQL_FAIL. No caller in this class
        /// examines the result, so a failed close never changes an operation's outcome. Closing a
        /// connection that is already closed does not throw.
        /// </summary>
        private RET_TYPE DisconnectDB(SqlConnection sqlConnection)
        {
            try
            {
                if (sqlConnection != null)
                {
                    sqlConnection.Close();
                }
            }
            catch (Exception e)
            {
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "DisconnectDB", e.Message);
                return RET_TYPE.RET_SQL_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Fills aUnit with the rows of the stored procedure chosen by mode. Each row's first nine
        /// columns map to a Unit in fixed order: UID, type, two depths, two parent IDs, name,
        /// status, description. The procedure comes from mode but the row shape comes from this
        /// method, so callers must pass a mode whose result matches it. Rows are appended, and the
        /// list is not cleared first.
        /// </summary>
        public override RET_TYPE SelectSystemRoot(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                // Created before try so the finally block can dispose it on every path.
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // The return code is not examined. An unknown mode leaves CommandText empty,
                    // ExecuteReader then throws, and the catch reports RET_SQL_FAIL.
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        // Columns are read by position through nCnt, so the order below must match
                        // the stored procedure's select list. A NULL in any of these columns makes
                        // GetInt32 or GetString throw, which ends the loop.
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            Unit unit = new Unit();
                            // UID and parent IDs are read as int and cast to uint in the default
                            // unchecked context, so a stored -1 comes back as 4294967295.
                            unit.m_nUID = (uint)reader.GetInt32(nCnt++);
                            unit.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            unit.m_nDepthP = reader.GetInt32(nCnt++);
                            unit.m_nDepthL = reader.GetInt32(nCnt++);
                            unit.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            unit.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            unit.m_strName = reader.GetString(nCnt++);
                            unit.m_nStatus = reader.GetInt32(nCnt++);
                            unit.m_strDescription = reader.GetString(nCnt++);
                            // If a later row throws, the rows already added stay in aUnit, so a
                            // RET_SQL_FAIL result can arrive with a partly filled list.
                            aUnit.Add(unit);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectSystemRoot", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    // Disposes the command and closes the shared connection whether or not the
                    // read succeeded.
                    if ( sqlCommand != null )
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same flow and nine-column mapping as SelectSystemRoot, producing MasterServer objects.
        /// With QUERY_MODE_SEL_MASTER_SERVER_LIST, GetUnitSelectSP runs spSelectMasterServerList.
        /// </summary>
        public override RET_TYPE SelectMasterServerList(ref List<BaseObj> aMaster, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // This method accepts any mode GetUnitSelectSP knows. Whatever procedure runs
                    // is read as MasterServer rows, provided it returns at least nine columns of
                    // these types.
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            MasterServer server = new MasterServer();
                            // Column order matches SelectSystemRoot: UID, type, DepthP, DepthL,
                            // ParentPID, ParentLID, name, status, description.
                            server.m_nUID = (uint)reader.GetInt32(nCnt++);
                            server.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            server.m_nDepthP = reader.GetInt32(nCnt++);
                            server.m_nDepthL = reader.GetInt32(nCnt++);
                            server.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            server.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            server.m_strName = reader.GetString(nCnt++);
                            server.m_nStatus = reader.GetInt32(nCnt++);
                            server.m_strDescription = reader.GetString(nCnt++);
                            aMaster.Add(server);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectMasterServerList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads like the master-server list plus a tenth column holding the storage server's
        /// password. The result therefore needs at least ten columns, or the read at index 9 throws
        /// and the call returns RET_SQL_FAIL.
        /// </summary>
        public override RET_TYPE SelectStorageServerList(ref List<BaseObj> aStorage, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            StorageServer server = new StorageServer();
                            server.m_nUID = (uint)reader.GetInt32(nCnt++);
                            server.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            server.m_nDepthP = reader.GetInt32(nCnt++);
                            server.m_nDepthL = reader.GetInt32(nCnt++);
                            server.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            server.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            server.m_strName = reader.GetString(nCnt++);
                            server.m_nStatus = reader.GetInt32(nCnt++);
                            server.m_strDescription = reader.GetString(nCnt++);
                            // Index 9, directly after the description. A NULL here fails the whole
                            // read, like any other column.
                            server.m_strPassword = reader.GetString(nCnt++);
                            aStorage.Add(server);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectStorageServerList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads Device rows of 22 columns, at indexes 0 to 21. After the nine common ones come OID
        /// text, unit capability, vendor, model, version and address type. Then MAC address,
        /// address, device port, HTTP port, user ID, password and Enc. The device insert and update
        /// builders send the same fields by name.
        /// </summary>
        public override RET_TYPE SelectDeviceList(ref List<BaseObj> aDevice, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            Device device = new Device();
                            device.m_nUID = (uint)reader.GetInt32(nCnt++);
                            device.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            device.m_nDepthP = reader.GetInt32(nCnt++);
                            device.m_nDepthL = reader.GetInt32(nCnt++);
                            device.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            device.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            device.m_strName = reader.GetString(nCnt++);
                            device.m_nStatus = reader.GetInt32(nCnt++);
                            device.m_strDescription = reader.GetString(nCnt++);
                            // The OID is stored as text here and turned into the object's byte
                            // array. The insert and update builders do the reverse with
                            // ConvertbyteOIDTostrOID.
                            string strOID = reader.GetString(nCnt++);
                            //strOID int array
                            NVRUtil.ConvertstrOIDTbyteOID(ref device.m_byteOID, strOID);
                            // The stored int is cast straight to UNIT_CAP, and C# enum casts keep
                            // values that have no named member unchanged.
                            device.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nCnt++);
                            device.m_strVendorName = reader.GetString(nCnt++);
                            device.m_strModelName = reader.GetString(nCnt++);
                            device.m_strVersion = reader.GetString(nCnt++);
                            device.m_nAddressType = reader.GetInt32(nCnt++);
                            device.m_strMACAddress = reader.GetString(nCnt++);
                            device.m_strAddress = reader.GetString(nCnt++);
                            device.m_nDevicePort = reader.GetInt32(nCnt++);
                            device.m_nHttpPort = reader.GetInt32(nCnt++);
                            device.m_strUserID = reader.GetString(nCnt++);
                            device.m_strPassword = reader.GetString(nCnt++);
                            // Enc is the last column, at index 21.
                            device.m_nEnc = reader.GetInt32(nCnt++);
                            aDevice.Add(device);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectDeviceList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads Camera rows of 17 columns, at indexes 0 to 16. After the nine common columns come
        /// OID text, five capability values (unit, PTZ, play, speed, slow speed) and two recording
        /// settings.
        /// </summary>
        public override RET_TYPE SelectCameraList(ref List<BaseObj> aCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            Camera camera = new Camera();
                            camera.m_nUID = (uint)reader.GetInt32(nCnt++);
                            camera.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            camera.m_nDepthP = reader.GetInt32(nCnt++);
                            camera.m_nDepthL = reader.GetInt32(nCnt++);
                            camera.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            camera.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            camera.m_strName = reader.GetString(nCnt++);
                            camera.m_nStatus = reader.GetInt32(nCnt++);
                            camera.m_strDescription = reader.GetString(nCnt++);
                            string strOID = reader.GetString(nCnt++);
                            //strOID int array
                            NVRUtil.ConvertstrOIDTbyteOID(ref camera.m_byteOID, strOID);
                            camera.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nCnt++);
                            camera.m_nPtzCap = (PTZ_CAP)reader.GetInt32(nCnt++);
                            camera.m_nPlayCap = (PLAY_CAP)reader.GetInt32(nCnt++);
                            // SpeedCap and SpeedSlowCap share the PLAY_SPEED_CAP type but come
                            // from separate columns, 13 and 14.
                            camera.m_nSpeedCap = (PLAY_SPEED_CAP)reader.GetInt32(nCnt++);
                            camera.m_nSpeedSlowCap = (PLAY_SPEED_CAP)reader.GetInt32(nCnt++);
                            // The recording schedule UID and type go into the camera's m_Record
                            // member rather than top-level fields. The schedule UID gets the same
                            // unchecked int-to-uint cast as the other IDs.
                            camera.m_Record.m_nScheduleUID = (uint)reader.GetInt32(nCnt++);
                            camera.m_Record.m_nRecType = (RECORD_TYPE)reader.GetInt32(nCnt++);
                            aCamera.Add(camera);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectCameraList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads AlarmOut rows of 12 columns, at indexes 0 to 11: the nine common ones, then OID
        /// text, unit capability and event status.
        /// </summary>
        public override RET_TYPE SelectAlarmOutList(ref List<BaseObj> aAlarmOut, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            AlarmOut alarmOut = new AlarmOut();
                            alarmOut.m_nUID = (uint)reader.GetInt32(nCnt++);
                            alarmOut.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            alarmOut.m_nDepthP = reader.GetInt32(nCnt++);
                            alarmOut.m_nDepthL = reader.GetInt32(nCnt++);
                            alarmOut.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            alarmOut.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            alarmOut.m_strName = reader.GetString(nCnt++);
                            alarmOut.m_nStatus = reader.GetInt32(nCnt++);
                            alarmOut.m_strDescription = reader.GetString(nCnt++);
                            string strOID = reader.GetString(nCnt++);
                            //strOID int array
                            NVRUtil.ConvertstrOIDTbyteOID(ref alarmOut.m_byteOID, strOID);
                            alarmOut.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nCnt++);
                            // Event status is kept as a raw int, with no enum cast.
                            alarmOut.m_nEventStatus = reader.GetInt32(nCnt++);
                            aAlarmOut.Add(alarmOut);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectAlarmOutList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads ScheduleRecord rows using only the nine common columns.
        /// QUERY_MODE_SEL_SCHEDULE_LIST makes GetUnitSelectSP run spSelectScheduleRecordList.
        /// </summary>
        public override RET_TYPE SelectScheduleRecordList(ref List<BaseObj> aSchedule, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            ScheduleRecord schedule = new ScheduleRecord();
                            schedule.m_nUID = (uint)reader.GetInt32(nCnt++);
                            schedule.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            schedule.m_nDepthP = reader.GetInt32(nCnt++);
                            schedule.m_nDepthL = reader.GetInt32(nCnt++);
                            schedule.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            schedule.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            schedule.m_strName = reader.GetString(nCnt++);
                            schedule.m_nStatus = reader.GetInt32(nCnt++);
                            schedule.m_strDescription = reader.GetString(nCnt++);
                            aSchedule.Add(schedule);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectScheduleRecordList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads User rows of 12 columns, at indexes 0 to 11: the nine common ones, then a second
        /// name column, the password and the function permission flags.
        /// </summary>
        public override RET_TYPE SelectUserList(ref List<BaseObj> aUser, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    GetUnitSelectSP(ref sqlCommand, qryObj, mode);
                    {
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        while (reader.Read())
                        {
                            int nCnt = 0;
                            User user = new User();
                            user.m_nUID = (uint)reader.GetInt32(nCnt++);
                            user.m_nType = (UNIT_TYPE)reader.GetInt32(nCnt++);
                            user.m_nDepthP = reader.GetInt32(nCnt++);
                            user.m_nDepthL = reader.GetInt32(nCnt++);
                            user.m_nParentPID = (uint)reader.GetInt32(nCnt++);
                            user.m_nParentLID = (uint)reader.GetInt32(nCnt++);
                            user.m_strName = reader.GetString(nCnt++);
                            user.m_nStatus = reader.GetInt32(nCnt++);
                            user.m_strDescription = reader.GetString(nCnt++);
                            // This second read replaces the name taken from index 6, so m_strName
                            // ends up holding column 9. The user insert and update builders send
                            // m_strName as both @Name and @IDName.
                            user.m_strName = reader.GetString(nCnt++);
                            user.m_strPassword = reader.GetString(nCnt++);
                            // The permission value is read as an int and cast straight to
                            // USER_CAP.
                            user.m_nFuncPermission = (USER_CAP)reader.GetInt32(nCnt++);
                            aUser.Add(user);
                        }
                        reader.Close();

                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "SelectUserList", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    if (sqlCommand != null)
                    {
                        sqlCommand.Dispose();
                    }
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }
        public override RET_TYPE InsertUnit(ref BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // For every insert mode it handles, the builder adds @UID as an output
                    // parameter, and the lookup below depends on that. Indexing Parameters by a
                    // name the command does not contain throws.
                    GetUnitInsertSP(ref sqlCommand, qryObj, mode);
                    sqlCommand.ExecuteNonQuery();

                    // Only Unit instances receive the key, and other objects keep their old UID.
                    // The output value goes through ToString and Convert.ToUInt32. A negative key
                    // would therefore throw OverflowException after the row was already inserted,
                    // and be reported as RET_SQL_FAIL.
                    if (qryObj is Unit)
                    {
                        ((Unit)qryObj).m_nUID = Convert.ToUInt32(sqlCommand.Parameters["@UID"].Value.ToString());
                    }

                    ret = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "InsertUnit", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Inserts one log entry through spInsertLog with its type, time and description, and reads
        /// no value back. qryObj must be a Log: any other type makes the as-cast yield null, the
        /// field access throws, and the result is RET_SQL_FAIL.
        /// </summary>
        public override RET_TYPE InsertLog(ref BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;

                    sqlCommand.CommandText = "spInsertLog";

                    Log log = qryObj as Log;
                    SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                    sqlParameter.Value = (int)log.m_nType;
                    sqlCommand.Parameters.Add(sqlParameter);
                    // SqlDbType.DateTime maps to SQL Server's datetime, which only accepts years
                    // 1753 through 9999. A time outside that range fails the command.
                    sqlParameter = new SqlParameter("@Time", System.Data.SqlDbType.DateTime);
                    sqlParameter.Value = log.m_nTime;
                    sqlCommand.Parameters.Add(sqlParameter);
                    // A description longer than 128 characters is cut to 128 when sent, because a
                    // string parameter transmits at most its Size.
                    sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 128);
                    sqlParameter.Value = log.m_strDescription;
                    sqlCommand.Parameters.Add(sqlParameter);
                    sqlCommand.ExecuteNonQuery();

                    ret = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "InsertLog", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs the update procedure for mode with every field of qryObj, including UID as the row
        /// key. The affected-row count from ExecuteNonQuery is not examined, so RET_SUCCESS means
        /// the procedure ran, not that a row matched. An unknown mode again leaves CommandText
        /// empty and ends in RET_SQL_FAIL.
        /// </summary>
        public override RET_TYPE UpdateUnit(BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                SqlCommand sqlCommand = new SqlCommand();
                try
                {
                    sqlCommand.Connection = m_sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // The builder adds @UID as an input here, unlike the insert builder, which
                    // adds it as an output.
                    GetUnitUpdateSP(ref sqlCommand, qryObj, mode);
                    sqlCommand.ExecuteNonQuery();
                    ret = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "UpdateUnit", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs spDeleteAll with no parameters, so what gets removed is defined entirely by that
        /// stored procedure. Returns RET_SUCCESS once it has completed and RET_SQL_FAIL on any
        /// server error.
        /// </summary>
        public override RET_TYPE DeleteAll()
        {
            RET_TYPE ret = RET_TYPE.RET_ERROR;
            if (ConnectDB(m_sqlConnection) == RET_TYPE.RET_SUCCESS)
            {
                try
                {
                    // Unlike the other query methods, this one passes the procedure name and
                    // connection to the constructor and lets using dispose the command.
                    using (SqlCommand sqlCommand = new SqlCommand("spDeleteAll", m_sqlConnection))
                    {
                        sqlCommand.CommandType = System.Data.CommandType.StoredProcedure;
                        sqlCommand.ExecuteNonQuery();
                        ret = RET_TYPE.RET_SUCCESS;
                    }
                }
                catch (Exception e)
                {
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "DeleteAll", e.Message);
                    ret = RET_TYPE.RET_SQL_FAIL;
                }
                finally
                {
                    DisconnectDB(m_sqlConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps a select mode to a stored procedure name on the command, and only the
        /// user-group-and-site mode adds a parameter. For an unmatched mode it returns RET_ERROR
        /// and leaves the command as it was. The select methods do not examine that result, so the
        /// failure surfaces when the command executes.
        /// </summary>
        private RET_TYPE GetUnitSelectSP(ref SqlCommand sqlCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            switch (mode)
            {
                case QUERY_MODE.QUERY_MODE_SEL_SYSTEM_ROOT:
                    sqlCommand.CommandText = "spSelectSystemRoot";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_SCHEDULE_ROOT:
                    sqlCommand.CommandText = "spSelectScheduleRoot";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_MACRO_ROOT:
                    sqlCommand.CommandText = "spSelectMacroRoot";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_USERGROUP_ROOT:
                    sqlCommand.CommandText = "spSelectUserGroupRoot";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_STORAGE_SERVER_LIST:
                    sqlCommand.CommandText = "spSelectStorageServerList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_MASTER_SERVER_LIST:
                    sqlCommand.CommandText = "spSelectMasterServerList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_DEVICE_LIST:
                    sqlCommand.CommandText = "spSelectDeviceList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_CAMERA_LIST:
                    sqlCommand.CommandText = "spSelectCameraList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_ALARM_OUT_LIST:
                    sqlCommand.CommandText = "spSelectAlarmOutList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_SITE_LIST:
                    sqlCommand.CommandText = "spSelectSiteList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_LAYOUT_LIST:
                    sqlCommand.CommandText = "spSelectLayoutList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_MACRO_LIST:
                    sqlCommand.CommandText = "spSelectMacroList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_SCHEDULE_LIST:
                    sqlCommand.CommandText = "spSelectScheduleRecordList";
                    break;
                case QUERY_MODE.QUERY_MODE_SEL_USERANDGROUP_LIST:
                    sqlCommand.CommandText = "spSelectUserAndGroupList";
                    break;
                // This case needs a user-group UID, taken from qryObj as a User and sent as
                // @UserGroupUID. If qryObj is another type, user is null and reading m_nUID throws
                // inside the caller's try, giving RET_SQL_FAIL.
                case QUERY_MODE.QUERY_MODE_SEL_USERGROUPANDSITE_LIST:
                    sqlCommand.CommandText = "spSelectUserGroupSiteList";
                    SqlParameter sqlParameter = new SqlParameter("@UserGroupUID", System.Data.SqlDbType.Int);
                    User user = qryObj as User;
                    sqlParameter.Value = user.m_nUID;
                    sqlCommand.Parameters.Add(sqlParameter);
                    break;
                // Insert, update and delete modes also end here.
                default:
                    return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE GetUnitInsertSP(ref SqlCommand sqlCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            switch (mode)
            {
                // The master-server insert sends only the type and name. Depths, parent IDs,
                // status and description are not passed to spInsertMasterServer.
                case QUERY_MODE.QUERY_MODE_INS_MASTER_SERVER:
                    {
                        sqlCommand.CommandText = "spInsertMasterServer";
                        MasterServer server = qryObj as MasterServer;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)server.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = server.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // The parameter is output-only, so no Value is set. The server fills it
                        // when the procedure assigns its OUTPUT parameter, and InsertUnit reads it
                        // after ExecuteNonQuery returns.
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The storage-server insert sends the common fields, a license code and the
                // password, followed by the @UID output.
                case QUERY_MODE.QUERY_MODE_INS_STORAGE_SERVER:
                    {
                        sqlCommand.CommandText = "spInsertStorageServer";
                        StorageServer server = qryObj as StorageServer;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)server.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = server.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = server.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = server.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = server.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = server.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = server.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = server.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);

                        // @LicenseCode is filled from m_strDescription, the same value sent as
                        // @Description, and carries up to 4000 characters.
                        sqlParameter = new SqlParameter("@LicenseCode", System.Data.SqlDbType.NVarChar, 4000);
                        sqlParameter.Value = server.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);

                        sqlParameter = new SqlParameter("@Password", System.Data.SqlDbType.NVarChar, 32);
                        sqlParameter.Value = server.m_strPassword;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Sends every Device field in the same order SelectDeviceList reads them, followed
                // by @UID as an output.
                case QUERY_MODE.QUERY_MODE_INS_DEVICE:
                    {
                        sqlCommand.CommandText = "spInsertDevice";
                        Device device = qryObj as Device;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (int)device.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = device.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // The byte OID is converted to text before sending, and the parameter
                        // carries at most 20 characters of it.
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, device.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)device.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@VendorName", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strVendorName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ModelName", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strModelName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Version", System.Data.SqlDbType.NVarChar, 128);
                        sqlParameter.Value = device.m_strVersion;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@AddressType", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nAddressType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // Char(17) fits a MAC written as six hex pairs with separators, such as
                        // AA:BB:CC:DD:EE:FF, which is exactly 17 characters.
                        sqlParameter = new SqlParameter("@MACAddress", System.Data.SqlDbType.Char, 17);
                        sqlParameter.Value = device.m_strMACAddress;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Address", System.Data.SqlDbType.NVarChar, 15);
                        sqlParameter.Value = device.m_strAddress;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DevicePort", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDevicePort;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@HttpPort", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nHttpPort;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UserID", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strUserID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Password", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strPassword;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Enc", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nEnc;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Sends the common fields, the OID, the five capability values, and the recording
                // schedule UID and type from m_Record, followed by @UID as an output.
                case QUERY_MODE.QUERY_MODE_INS_CAMERA:
                    {
                        sqlCommand.CommandText = "spInsertCamera";
                        Camera camera = qryObj as Camera;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = camera.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = camera.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, camera.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@PtzCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nPtzCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@PlayCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nPlayCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@SpeedCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nSpeedCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@SpeedSlowCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nSpeedSlowCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // The schedule UID is a uint and travels in an Int parameter, like the
                        // other IDs.
                        sqlParameter = new SqlParameter("@ScheduleUID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_Record.m_nScheduleUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@RecType", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_Record.m_nRecType;
                        sqlCommand.Parameters.Add(sqlParameter);

                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Sends the common fields, the OID, the unit capability and the event status of an
                // alarm output, followed by @UID as an output.
                case QUERY_MODE.QUERY_MODE_INS_ALARM_OUT:
                    {
                        sqlCommand.CommandText = "spInsertAlarmOut";
                        AlarmOut alarmOut = qryObj as AlarmOut;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)alarmOut.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = alarmOut.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = alarmOut.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, alarmOut.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)alarmOut.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@EventStatus", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nEventStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Sends the common fields plus login name, password and permission flags, followed
                // by @UID as an output.
                case QUERY_MODE.QUERY_MODE_INS_USER:
                    {
                        sqlCommand.CommandText = "spInsertUser";
                        User user = qryObj as User;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)user.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = user.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = user.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // @IDName gets m_strName, the same value sent as @Name, limited to 64
                        // characters.
                        sqlParameter = new SqlParameter("@IDName", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = user.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Password", System.Data.SqlDbType.NVarChar, 32);
                        sqlParameter.Value = user.m_strPassword;
                        sqlCommand.Parameters.Add(sqlParameter);
                        // The permission flags are cast to long and sent as a 64-bit BigInt.
                        sqlParameter = new SqlParameter("@FuncPermission", System.Data.SqlDbType.BigInt);
                        sqlParameter.Value = (long)user.m_nFuncPermission;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // A schedule insert sends only the eight common fields and the @UID output.
                case QUERY_MODE.QUERY_MODE_INS_SCHEDULE:
                    {
                        sqlCommand.CommandText = "spInsertSchedule";
                        ScheduleRecord schedule = qryObj as ScheduleRecord;
                        SqlParameter sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)schedule.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = schedule.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = schedule.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Direction = System.Data.ParameterDirection.Output;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Any mode without a case here sets nothing on the command.
                default:
                    {
                        return RET_TYPE.RET_ERROR;
                    }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        private RET_TYPE GetUnitUpdateSP(ref SqlCommand sqlCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            switch (mode)
            {
                case QUERY_MODE.QUERY_MODE_UPD_DEVICE:
                    {
                        sqlCommand.CommandText = "spUpdateDevice";
                        Device device = qryObj as Device;
                        // UID goes first as an input value. It is the key that InsertUnit wrote
                        // back into the object.
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)device.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = device.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, device.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)device.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@VendorName", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strVendorName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ModelName", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strModelName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Version", System.Data.SqlDbType.NVarChar, 128);
                        sqlParameter.Value = device.m_strVersion;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@AddressType", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nAddressType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@MACAddress", System.Data.SqlDbType.Char, 17);
                        sqlParameter.Value = device.m_strMACAddress;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Address", System.Data.SqlDbType.NVarChar, 15);
                        sqlParameter.Value = device.m_strAddress;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DevicePort", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nDevicePort;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@HttpPort", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nHttpPort;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UserID", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strUserID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Password", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = device.m_strPassword;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Enc", System.Data.SqlDbType.Int);
                        sqlParameter.Value = device.m_nEnc;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The camera update sends the same fields as the camera insert, keyed by UID,
                // including the schedule UID and type taken from m_Record.
                case QUERY_MODE.QUERY_MODE_UPD_CAMERA:
                    {
                        sqlCommand.CommandText = "spUpdateCamera";
                        Camera camera = qryObj as Camera;
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = camera.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = camera.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, camera.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@PtzCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nPtzCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@PlayCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nPlayCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@SpeedCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nSpeedCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@SpeedSlowCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_nSpeedSlowCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ScheduleUID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = camera.m_Record.m_nScheduleUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@RecType", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)camera.m_Record.m_nRecType;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The alarm-output update sends the common fields, OID, unit capability and event
                // status, keyed by UID.
                case QUERY_MODE.QUERY_MODE_UPD_ALARM_OUT:
                    {
                        sqlCommand.CommandText = "spUpdateAlarmOut";
                        AlarmOut alarmOut = qryObj as AlarmOut;
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)alarmOut.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = alarmOut.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = alarmOut.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@OID", System.Data.SqlDbType.NVarChar, 20);
                        string strOID = "";
                        NVRUtil.ConvertbyteOIDTostrOID(ref strOID, alarmOut.m_byteOID);
                        sqlParameter.Value = strOID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@UnitCap", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)alarmOut.m_nUnitCap;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@EventStatus", System.Data.SqlDbType.Int);
                        sqlParameter.Value = alarmOut.m_nEventStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The user update is keyed by UID and, like the insert, sends m_strName as both
                // @Name and @IDName.
                case QUERY_MODE.QUERY_MODE_UPD_USER:
                    {
                        sqlCommand.CommandText = "spUpdateUser";
                        User user = qryObj as User;
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)user.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = user.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = user.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = user.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@IDName", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = user.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Password", System.Data.SqlDbType.NVarChar, 32);
                        sqlParameter.Value = user.m_strPassword;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@FuncPermission", System.Data.SqlDbType.BigInt);
                        sqlParameter.Value = (long)user.m_nFuncPermission;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The schedule update sends only the common fields, keyed by UID.
                case QUERY_MODE.QUERY_MODE_UPD_SCHEDULE:
                    {
                        sqlCommand.CommandText = "spUpdateSchedule";
                        ScheduleRecord schedule = qryObj as ScheduleRecord;
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Type", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)schedule.m_nType;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthP", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nDepthP;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@DepthL", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nDepthL;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentPID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nParentPID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@ParentLID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nParentLID;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Name", System.Data.SqlDbType.NVarChar, 64);
                        sqlParameter.Value = schedule.m_strName;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = schedule.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                        sqlParameter = new SqlParameter("@Description", System.Data.SqlDbType.NVarChar, 50);
                        sqlParameter.Value = schedule.m_strDescription;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Any other mode sets nothing on the command.
                default:
                    {
                        return RET_TYPE.RET_ERROR;
                    }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        private RET_TYPE GetUnitDeleteSP(ref SqlCommand sqlCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            switch (mode)
            {
                // Removes by the object's UID, cast explicitly to Int32 for the Int parameter.
                case QUERY_MODE.QUERY_MODE_DEL_UNIT_WITH_UID:
                    {
                        sqlCommand.CommandText = "spDeleteUnitWithUID";
                        Unit unit = qryObj as Unit;
                        SqlParameter sqlParameter = new SqlParameter("@UID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)unit.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Sends only m_nStatus, so which rows go is decided by spDeleteUnitWithStatus from
                // that status value alone.
                case QUERY_MODE.QUERY_MODE_DEL_UNIT_WITH_STATUS:
                    {
                        sqlCommand.CommandText = "spDeleteUnitWithStatus";
                        Unit unit = qryObj as Unit;
                        SqlParameter sqlParameter = new SqlParameter("@Status", System.Data.SqlDbType.Int);
                        sqlParameter.Value = unit.m_nStatus;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The object's m_nUID is sent as @USERUID; the mode, not the object type, decides
                // that it is read as a user key.
                case QUERY_MODE.QUERY_MODE_DEL_USERGROUP_WITH_USER_UID:
                    {
                        sqlCommand.CommandText = "spDeleteUserGroupWithUserUID";
                        Unit unit = qryObj as Unit;
                        SqlParameter sqlParameter = new SqlParameter("@USERUID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)unit.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // The same m_nUID is sent as @SITEUID here, so one object can be passed as either
                // key depending on the mode.
                case QUERY_MODE.QUERY_MODE_DEL_USERGROUP_WITH_SITE_UID:
                    {
                        sqlCommand.CommandText = "spDeleteUserGroupWithSiteUID";
                        Unit unit = qryObj as Unit;
                        SqlParameter sqlParameter = new SqlParameter("@SITEUID", System.Data.SqlDbType.Int);
                        sqlParameter.Value = (Int32)unit.m_nUID;
                        sqlCommand.Parameters.Add(sqlParameter);
                    }
                    break;
                // Any other mode leaves the command as it was.
                default:
                    {
                        return RET_TYPE.RET_ERROR;
                    }
            }
            return RET_TYPE.RET_SUCCESS;
        }
    }
}
