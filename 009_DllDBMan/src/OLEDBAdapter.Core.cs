using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Text;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using NiwLib.NiwInfo;

namespace DllDBMan
{
    /// <summary>
    /// Debug levels of the adapters' OutputDebugString(int level, ...): lower is more severe, as NVRUtil counts them.
    /// </summary>
    static class ADOLAYER
    {
        /// <summary>
        /// DAL (1) marks query failures in the Select, log and compaction methods. TraceLevel_Fatal
        /// (0) marks failures to open or close a connection, build the database or run the schema.
        /// </summary>
        public const int DAL = 1;
    }

    static class TraceLevel
    {
        public const int TraceLevel_Fatal = 0;
    }

    /// <summary>
    /// Event types of the log search filter (GetLogSPParamters). The stored log rows carry CommonLib LOG_TYPE values, so
    /// the events that have a LOG_TYPE take its value; the others have none in this version and match no stored row.
    /// </summary>
    enum EventType
    {
        /// <summary>
        /// These members take their values from CommonLib LOG_TYPE, so they follow any change to
        /// it.
        /// </summary>
        ET_SERVER_START = LOG_TYPE.SERVICE_START,
        ET_SERVER_EXIT = LOG_TYPE.SERVICE_STOP,
        ET_IN_TRIGGERED = LOG_TYPE.ALARM_IN,
        ET_CMS_USER_LOGIN = LOG_TYPE.LOG_IN,
        ET_CMS_USER_LOGOUT = LOG_TYPE.LOG_OUT,
        ET_SCHEDULE_START = LOG_TYPE.RECORD_START,
        ET_SCCHEDULE_END = LOG_TYPE.RECORD_STOP,
        ET_DEVICE_CONNECT = LOG_TYPE.DEVICE_CONNECT,
        ET_ALARMSOUND_START = LOG_TYPE.AUDIO_DETECT,
        /// <summary>
        /// The members from here on count up from this value: ET_MANUAL_IN_OFF is 0x20000002 and
        /// ET_CMS_ADD_DEVICE is 0x20000013. Adding or removing a member shifts the values of all
        /// that follow.
        /// </summary>
        ET_MANUAL_IN_ON = 0x20000001,
        ET_MANUAL_IN_OFF,
        ET_MANUAL_IN_OFF_BY_BEEP,
        ET_ERROR_TRANSMIT,
        ET_USER_AUTHORITY_CHANGE_ACK,
        ET_SCHEDULE_RECORDING,
        ET_DEVICE_READY_TIMEOUT,
        ET_DEVICE_READY_FAIL,
        ET_DEVICE_AUDIO_RECEIVE_FAIL,
        ET_DEVICE_AUDIO_RECEIVE_SUCCESS,
        ET_DEVICE_VIDEO_RECEIVE_FAIL,
        ET_DEVICE_VIDEO_RECEIVE_SUCCESS,
        ET_DEVICE_AUDIO_CONFIG_ACK_FAIL,
        ET_CMD_RS422_ACK_OP_CODE_513,
        ET_CMD_RS422_ACK_OP_CODE_514,
        ET_CMD_RS422_ACK_OP_CODE_516,
        ET_CMD_RS422_ACK_OP_CODE_517,
        ET_CMD_RS422_ACK_OP_CODE_519,
        ET_CMS_ADD_DEVICE
    }

    /// <summary>
    /// The log search filter categories, as bits of SystemLog.m_LogFilter (CommonLib LOG_FILTER_TYPE).
    /// </summary>
    static class LOG_FILTER
    {
        public const LOG_FILTER_TYPE LF_SERVER_SYSTEM = LOG_FILTER_TYPE.SYSTEM;
        public const LOG_FILTER_TYPE LF_TRANSMIT_ERROR = LOG_FILTER_TYPE.NETWORK;
        public const LOG_FILTER_TYPE LF_SERVER_EVENT = LOG_FILTER_TYPE.ALARM;
        public const LOG_FILTER_TYPE LF_OPERATION = LOG_FILTER_TYPE.SETUP;
        public const LOG_FILTER_TYPE LF_USER_LOGIN_LOGOUT = LOG_FILTER_TYPE.USER;
        public const LOG_FILTER_TYPE LF_SCHEDULE_RECORDING = LOG_FILTER_TYPE.RECORD;
        public const LOG_FILTER_TYPE LF_EVENT_ALARMSOUND_START = LOG_FILTER_TYPE.AUDIO;
        public const LOG_FILTER_TYPE LF_DEVICE = LOG_FILTER_TYPE.VIDEO_LOSS;
        /// <summary>
        /// LF_ALL is the union of the eight categories above, so a new category must be added here
        /// too or "all" will not include it.
        /// </summary>
        public const LOG_FILTER_TYPE LF_ALL = LF_SERVER_SYSTEM | LF_TRANSMIT_ERROR | LF_SERVER_EVENT | LF_OPERATION
            | LF_USER_LOGIN_LOGOUT | LF_SCHEDULE_RECORDING | LF_EVENT_ALARMSOUND_START | LF_DEVICE;
    }

    /// <summary>
    /// The core of the Jet back end: the two connections (configuration and log, both on the one database file),
    /// creating the database file on first start from the schema shipped beside this assembly, and the lists read
    /// by SystemControl that the other pieces of this class do not hold.
    /// </summary>
    internal partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// The file path is appended to this string, so "data source=" must stay last.
        /// </summary>
        private const string JET_CONNECTION = "Provider=Microsoft.JET.OLEDB.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;data source=";
        private const string SCHEMA_FILE = "NiwDB.sql";

        /// <summary>
        /// Both connections use the same connection string: the log one serves the log table and
        /// the other serves everything else. SetConnectionString sets both together.
        /// </summary>
        private readonly NIWOLEDBConnection m_OleDbConnection;
        private readonly NIWOLEDBConnection m_OleLogDbConnection;

        public OLEDBAdapter()
        {
            m_OleDbConnection = new NIWOLEDBConnection();
            m_OleLogDbConnection = new NIWOLEDBConnection();
        }

        /// <summary>
        /// The database file is &lt;install&gt;system\&lt;version&gt;.mdb; the version comes from the same INI keys
        /// SQLDBAdapter.GetLatestDBVersion reads: DBVersion for the master's NIW_DB, SSDBVersion for the storage's
        /// NIW_SS_DB.
        /// </summary>
        public override RET_TYPE CreateDB(string strDBName)
        {
            // This is an exact, case-sensitive match: any other name, including "NIW_ss_DB", takes
            // DBVersion.
            string strKey = (strDBName == "NIW_SS_DB") ? "SSDBVersion" : "DBVersion";
            string strDBVersion = NiwInfoManager.IniReadValue(NiwInfoManager.CommonSession, strKey);

            // The INI value is used as the file name as it stands, so a DBVersion of 3 gives
            // <install>system\3.mdb. NiwInfoManager.Path is joined without a separator, so it must
            // end with one.
            return CreateDBWithFullPath(NiwInfoManager.Path + "system" + Path.DirectorySeparatorChar + strDBVersion + ".mdb");
        }

        /// <summary>
        /// Points both connections at the file. A missing file is built first under a temporary name (empty Jet
        /// database, the shipped schema and saved queries, the default rows of Initialize) and then moved into place,
        /// so a start that fails halfway leaves no half-made database behind.
        /// </summary>
        public override RET_TYPE CreateDBWithFullPath(string strDBFullPath)
        {
            try
            {
                // The given path may use backslashes; they are turned into the platform separator
                // for the file calls.
                string strFile = strDBFullPath.Replace('\\', Path.DirectorySeparatorChar);
                // An existing file is used as it stands: no schema is run against it and its
                // version is not checked here.
                if (!File.Exists(strFile))
                {
                    string strNewFile = strFile + ".new";
                    Directory.CreateDirectory(Path.GetDirectoryName(strFile));
                    // This removes a .new file left by an earlier failed start; File.Delete does
                    // not throw when the file is absent.
                    File.Delete(strNewFile);

                    new ADOX.Catalog().Create(JET_CONNECTION + strNewFile);
                    // The connections must point at the new file before RunSchema and Initialize,
                    // which work through m_OleDbConnection.
                    SetConnectionString(JET_CONNECTION + strNewFile);

                    // On failure the error is returned with the target path still absent, so the
                    // next start builds the file again.
                    if (RunSchema() != RET_TYPE.RET_SUCCESS || Initialize() != RET_TYPE.RET_SUCCESS)
                        return RET_TYPE.RET_ERROR;

                    // The move runs only after the schema and the default rows have succeeded.
                    File.Move(strNewFile, strFile);
                }

                // Both connections end up on the final path, whether the file was just built or
                // was already there.
                SetConnectionString(JET_CONNECTION + strDBFullPath);
            }
            catch (Exception ex)
            {
                // Any exception ends here as RET_ERROR, including a missing schema file thrown out
                // of RunSchema.
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "CreateDBWithFullPath", ex.Message);
                return RET_TYPE.RET_ERROR;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        private void SetConnectionString(string strConnection)
        {
            m_OleDbConnection.ConnectionString = strConnection;
            m_OleLogDbConnection.ConnectionString = strConnection;
        }

        /// <summary>
        /// Runs the schema file statement by statement; a statement ends with ';' at the end of a line and lines
        /// starting with "--" are comments.
        /// </summary>
        private RET_TYPE RunSchema()
        {
            // CodeBase is a URI, and LocalPath turns it into a file path. The schema is looked up
            // beside this assembly, not in the current directory.
            string strDir = Path.GetDirectoryName(new Uri(typeof(OLEDBAdapter).Assembly.CodeBase).LocalPath);
            // This read is outside the try block, so a missing or unreadable schema file throws to
            // the caller instead of returning a code.
            string[] aLines = File.ReadAllLines(Path.Combine(strDir, SCHEMA_FILE));

            // RET_FAIL is returned only when the connection cannot be opened.
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection);

                try
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string strLine in aLines)
                    {
                        // Only whole comment lines are skipped; a "--" after SQL on the same line
                        // is sent with the statement.
                        if (strLine.TrimStart().StartsWith("--")) continue;

                        sb.AppendLine(strLine);
                        // A ';' inside a line does not end a statement, and text after the last
                        // line ending in ';' is never executed. Each statement is sent with its
                        // ';' and its line breaks.
                        if (strLine.TrimEnd().EndsWith(";"))
                        {
                            cmd.CommandTextExecuteNonQuery(sb.ToString());
                            sb.Length = 0;
                        }
                    }

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    // Statements run one at a time, so a failure partway leaves the earlier ones
                    // applied to the file.
                    OutputDebugString(TraceLevel.TraceLevel_Fatal, "RunSchema", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        private RET_TYPE ConnectDB(NIWOLEDBConnection oleDbConnection)
        {
            try
            {
                // Connections are opened per call and closed again in each caller's finally block;
                // none is held open between calls.
                oleDbConnection.Open();
            }
            catch (Exception ex)
            {
                // Open errors are logged and turned into RET_FAIL, and the callers then skip their
                // work.
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "ConnectDB", ex.Message);
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        private RET_TYPE DisconnectDB(NIWOLEDBConnection oleDbConnection)
        {
            try
            {
                oleDbConnection.Close();
            }
            catch (Exception ex)
            {
                OutputDebugString(TraceLevel.TraceLevel_Fatal, "DisconnectDB", ex.Message);
                return RET_TYPE.RET_FAIL;
            }

            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reads one integer, text or date column into a field of that type (enums and other integers by value).
        /// </summary>
        private static void ReadColumn<T>(ref T field, OleDbDataReader reader, int nPos)
        {
            object value;
            // Every column that is not text or a date is read as a 32-bit integer, so its database
            // column must be a Long, because GetInt32 does not convert other column types. Enums
            // are built from that integer, and other field types go through Convert.ChangeType. A
            // bool field is therefore true for any non-zero value, and a negative value read into
            // an unsigned field throws OverflowException. A NULL column also throws, which fails
            // the whole select.
            if (typeof(T) == typeof(string)) value = reader.GetString(nPos);
            else if (typeof(T) == typeof(DateTime)) value = reader.GetDateTime(nPos);
            else if (typeof(T).IsEnum) value = Enum.ToObject(typeof(T), reader.GetInt32(nPos));
            else value = Convert.ChangeType(reader.GetInt32(nPos), typeof(T));
            // The unbox to T succeeds because each branch yields exactly a T: a string, a
            // DateTime, the enum, or the integer converted to T.
            field = (T)value;
        }

        public override RET_TYPE SelectSystemRoot(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectSystemRoot";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Unit obj = new Unit();
                        // The stored query's column order must match this read order exactly.
                        // Every column is taken by position, so moving one column shifts all that
                        // follow. The first nine columns are common to every unit list. The uint
                        // casts are unchecked, so a stored -1 becomes 4294967295.
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        // Rows are appended to the caller's list, which is not cleared first. If a
                        // read throws partway, the units already added stay in the list and the
                        // result is RET_QUERY_FAIL.
                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectSystemRoot", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectSiteList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectSiteList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Unit obj = new Unit();
                        // Same nine leading columns, in the same order, as SelectSystemRoot.
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectSiteList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectLayoutList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectLayoutList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Unit obj = new Unit();
                        // Same nine leading columns, in the same order, as SelectSystemRoot.
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectLayoutList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectMasterServerList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectMasterServerList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        MasterServer obj = new MasterServer();
                        // The row holds the server's NICs, in order.
                        obj.m_NetworkInfo.m_lstNicInfo = new List<NicInfo>();
                        // ReadColumn writes into m_lstNicInfo[0] below, so the entry must exist
                        // before the columns are read.
                        obj.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo());
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);
                        // The OID is stored as text and converted into m_byteOID by NVRUtil.
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, reader.GetString(nPos++));
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strNIC, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nReservedPort, reader, nPos++);
                        // The master row has one peer address column; the storage row has
                        // DEF_NETWORK.PEER_ADDRESS_COUNT of them.
                        obj.m_lstPeerAddress.Add(reader.GetString(nPos++));
                        ReadColumn(ref obj.m_NetworkInfo.m_nMasterControlPort, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress, reader, nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectMasterServerList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectStorageServerList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectStorageServerList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        StorageServer obj = new StorageServer();
                        // The row holds the server's NICs, in order.
                        obj.m_NetworkInfo.m_lstNicInfo = new List<NicInfo>();
                        // Two entries are needed because the columns below fill both
                        // m_lstNicInfo[0] and m_lstNicInfo[1].
                        obj.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo());
                        obj.m_NetworkInfo.m_lstNicInfo.Add(new NicInfo());
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, reader.GetString(nPos++));
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strMACAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[1].m_strMACAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nStorageRemotePort, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_nBandwidth, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[1].m_nBandwidth, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nProtocolType, reader, nPos++);
                        // This loop takes PEER_ADDRESS_COUNT consecutive columns, so changing that
                        // constant shifts every later column unless the stored query changes with
                        // it.
                        for (int i = 0; i < DEF_NETWORK.PEER_ADDRESS_COUNT; i++)
                            obj.m_lstPeerAddress.Add(reader.GetString(nPos++));
                        ReadColumn(ref obj.m_NetworkInfo.m_nStorageControlPort, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nStorageMediaPort, reader, nPos++);
                        ReadColumn(ref obj.m_strUserID, reader, nPos++);
                        ReadColumn(ref obj.m_strPassword, reader, nPos++);
                        ReadColumn(ref obj.m_strMasterMAC, reader, nPos++);
                        ReadColumn(ref obj.m_nServerMode, reader, nPos++);
                        ReadColumn(ref obj.m_strVersion, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nFileSize, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nUseAutoRemoveFile, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nAutoRemoveDay, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nUseOverwrite, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nMinFreeSpace, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nNicUseCount, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strNIC, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[0].m_strIPAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[1].m_strNIC, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_lstNicInfo[1].m_strIPAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nMaxUserCount, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_strMulticastAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nMulticastPort, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nMulticastTTL, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_nUseDDNS, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_nDDNSType, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_strHostName, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_strID, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_strPassword, reader, nPos++);
                        ReadColumn(ref obj.m_DDNSInfo.m_nUpdateDuration, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nLanguage, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nDateFormat, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nDelimeter, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nOverwriteOption, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nLogDuration, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nSaveLogType, reader, nPos++);
                        ReadColumn(ref obj.m_EventSound.m_strDeviceEventSound, reader, nPos++);
                        ReadColumn(ref obj.m_EventSound.m_strRecordEventSound, reader, nPos++);
                        ReadColumn(ref obj.m_EventSound.m_UseEventSoundType, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nUseIPFilter, reader, nPos++);
                        // There are exactly ten allowed-IP columns, appended to m_lstAllowedIP in
                        // order. The count is fixed here and is not taken from the row.
                        for (int i = 0; i < 10; i++)
                            obj.m_SystemCfg.m_lstAllowedIP.Add(reader.GetString(nPos++));
                        ReadColumn(ref obj.m_SystemCfg.m_strWindowsID, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_strWindowsPassword, reader, nPos++);
                        ReadColumn(ref obj.m_BackupInfo.m_nRetryCycle, reader, nPos++);
                        ReadColumn(ref obj.m_BackupInfo.m_nRetryCount, reader, nPos++);
                        ReadColumn(ref obj.m_BackupInfo.m_nUseAutoRemoveFile, reader, nPos++);
                        ReadColumn(ref obj.m_BackupInfo.m_nAutoRemoveDay, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nFileSize, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nMinFreeSpace, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nUseAutoRemoveFile, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nAutoRemoveDay, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nUseOverwrite, reader, nPos++);
                        ReadColumn(ref obj.m_SRBackupInfo.m_nRetryCycle, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_bUseSysRestart, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_nSysRestartDuration, reader, nPos++);
                        ReadColumn(ref obj.m_SystemCfg.m_tSysRestartTime, reader, nPos++);
                        ReadColumn(ref obj.m_NTPInfo.m_nSetMode, reader, nPos++);
                        ReadColumn(ref obj.m_NTPInfo.m_strAddress, reader, nPos++);
                        ReadColumn(ref obj.m_NTPInfo.m_nUseSchedule, reader, nPos++);
                        ReadColumn(ref obj.m_NTPInfo.m_nCycle, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nHTTPPort, reader, nPos++);
                        ReadColumn(ref obj.m_NetworkInfo.m_nRTSPPort, reader, nPos++);
                        ReadColumn(ref obj.m_RemovedAllocateDisk, reader, nPos++);
                        ReadColumn(ref obj.m_RecordInfo.m_nUseRecoverRec, reader, nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectStorageServerList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectDeviceList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectDeviceList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Device obj = new Device();
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);
                        // The nine unit columns are followed by the OID text, as in the server
                        // lists.
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, reader.GetString(nPos++));
                        ReadColumn(ref obj.m_nUnitCap, reader, nPos++);
                        ReadColumn(ref obj.m_strVendorName, reader, nPos++);
                        ReadColumn(ref obj.m_strModelName, reader, nPos++);
                        ReadColumn(ref obj.m_strVersion, reader, nPos++);
                        ReadColumn(ref obj.m_nAddressType, reader, nPos++);
                        ReadColumn(ref obj.m_strMACAddress, reader, nPos++);
                        ReadColumn(ref obj.m_strAddress, reader, nPos++);
                        ReadColumn(ref obj.m_nDevicePort, reader, nPos++);
                        ReadColumn(ref obj.m_nHttpPort, reader, nPos++);
                        ReadColumn(ref obj.m_strUserID, reader, nPos++);
                        ReadColumn(ref obj.m_strPassword, reader, nPos++);
                        ReadColumn(ref obj.m_nEnc, reader, nPos++);
                        ReadColumn(ref obj.m_strDDNSID, reader, nPos++);
                        ReadColumn(ref obj.m_strDisplayName, reader, nPos++);
                        ReadColumn(ref obj.m_nProtocolType, reader, nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectDeviceList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectCameraList(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectCameraList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Camera obj = new Camera();
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, reader.GetString(nPos++));
                        ReadColumn(ref obj.m_nUnitCap, reader, nPos++);
                        ReadColumn(ref obj.m_nPtzCap, reader, nPos++);
                        ReadColumn(ref obj.m_nPlayCap, reader, nPos++);
                        ReadColumn(ref obj.m_nSpeedCap, reader, nPos++);
                        ReadColumn(ref obj.m_nSpeedSlowCap, reader, nPos++);
                        ReadColumn(ref obj.m_bVideoOn, reader, nPos++);
                        ReadColumn(ref obj.m_bAudioOn, reader, nPos++);
                        ReadColumn(ref obj.m_bCovert, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nScheduleUID, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nRecType, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nMotionPreRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nMotionPostRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nAlarmPreRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nAlarmPostRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nVlossPreRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nIVPreRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nIVPostRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_nEventDuration, reader, nPos++);
                        ReadColumn(ref obj.m_nVideoSourceCount, reader, nPos++);
                        ReadColumn(ref obj.m_LiveVideoSource, reader, nPos++);
                        ReadColumn(ref obj.m_RecordVideoSource, reader, nPos++);
                        ReadColumn(ref obj.m_nLiveVideoSourceUID, reader, nPos++);
                        ReadColumn(ref obj.m_nRecordVideoSourceUID, reader, nPos++);
                        ReadColumn(ref obj.m_NormalCamResolution, reader, nPos++);
                        ReadColumn(ref obj.m_NormalCamQuality, reader, nPos++);
                        ReadColumn(ref obj.m_NormalCamFrameRate, reader, nPos++);
                        ReadColumn(ref obj.m_nResolutionCap, reader, nPos++);
                        ReadColumn(ref obj.m_nFrameRateCap, reader, nPos++);
                        ReadColumn(ref obj.m_nQualityCap, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_NormalRecFPS, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_NormalRecFrameType, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_EventRecFPS, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_EventRecFrameType, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_NormalMaxRecFPS, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_NormalMaxRecFrameType, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_EventMaxRecFPS, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_EventMaxRecFrameType, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_RecDisk, reader, nPos++);
                        ReadColumn(ref obj.m_bActivated, reader, nPos++);
                        ReadColumn(ref obj.m_nActivationIndex, reader, nPos++);
                        ReadColumn(ref obj.m_nScheduleRemoteBackupUID, reader, nPos++);
                        // A second OID column, the remote one, is converted into m_byteRemoteOID
                        // the same way.
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteRemoteOID, reader.GetString(nPos++));
                        ReadColumn(ref obj.m_strRemoteName, reader, nPos++);
                        ReadColumn(ref obj.m_strRemoteModel, reader, nPos++);
                        ReadColumn(ref obj.m_LiveVideoSource2, reader, nPos++);
                        ReadColumn(ref obj.m_nLiveVideoSource2UID, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nAutoRemoveDay, reader, nPos++);
                        ReadColumn(ref obj.m_bAudioRecOn, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nAudioPreRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nAudioPostRecTime, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_nRemovedScheduleUID, reader, nPos++);
                        ReadColumn(ref obj.m_Record.m_RemovedRecDisk, reader, nPos++);

                        aUnit.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectCameraList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        public override RET_TYPE SelectCameraAlarmInWithCUID(ref List<BaseObj> aAlarmIn, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    // cmd is passed by ref, so the helper may replace it; the finally block
                    // disposes whatever cmd holds at that point.
                    GetSelectCameraAlarmInWithCUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        AlarmIn obj = new AlarmIn();
                        // Only the first column, the alarm-in UID, is read from each row.
                        obj.m_nUID = (uint)reader.GetInt32(0);
                        aAlarmIn.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectCameraAlarmInWithCUID", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Keeps the newest UNIT_LEN.MAX_LOG_COUNT log rows: the older ones are deleted by time.
        /// </summary>
        public override RET_TYPE DeleteOverflowedLogList()
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            // This uses the log connection, not the configuration one; both point at the same
            // file.
            if (ConnectDB(m_OleLogDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleLogDbConnection);

                try
                {
                    cmd.CommandText = "SELECT [Time] FROM [Log] ORDER BY [Time] DESC";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    int nCount = 0;
                    DateTime tOldestKept = DateTime.MinValue;
                    bool bOverflow = false;
                    while (reader.Read())
                    {
                        // Rows arrive newest first, so the MAX_LOG_COUNT-th row read is the oldest
                        // one to keep, and its time becomes the cut-off.
                        if (++nCount == (int)UNIT_LEN.MAX_LOG_COUNT)
                            tOldestKept = reader.GetDateTime(0);
                        else if (nCount > (int)UNIT_LEN.MAX_LOG_COUNT)
                        {
                            // One row past the limit is enough to show there is overflow, so
                            // reading stops here instead of scanning the rest of the table.
                            bOverflow = true;
                            break;
                        }
                    }
                    reader.Close();

                    // With MAX_LOG_COUNT rows or fewer, nothing is deleted.
                    if (bOverflow)
                    {
                        // Only rows strictly older than the cut-off are deleted, so rows that
                        // share its time all stay and the table may keep a few more than
                        // MAX_LOG_COUNT. For example, with a limit of 1000 and 1005 rows, the
                        // 1000th newest sets the cut-off and the five older rows are deleted,
                        // unless some of them share its time.
                        cmd.CommandText = "DELETE FROM [Log] WHERE [Time] < ?";
                        // OleDb binds parameters by position to the '?' marks; the name given here
                        // is not used for matching.
                        OleDbParameter param = new OleDbParameter("@Time", OleDbType.Date);
                        param.Value = tOldestKept;
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                    }

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "DeleteOverflowedLogList", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    cmd.Dispose();

                    DisconnectDB(m_OleLogDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Compacts the database the Jet way: a compacted copy is written to a new file, which then replaces the
        /// original. Both connections are closed between calls, and the caller holds the manager's lock.
        /// </summary>
        public override void CompactDB()
        {
            // For a Jet connection, DataSource is the database file path set by
            // SetConnectionString.
            string strFile = m_OleDbConnection.DataSource.Replace('\\', Path.DirectorySeparatorChar);
            string strCompactFile = strFile + ".compact";

            try
            {
                // This removes a .compact file left by an earlier failed run so the compaction can
                // write its target; File.Delete does not throw when the file is absent.
                File.Delete(strCompactFile);
                // If compaction throws, the original file is untouched, because it is deleted only
                // after the copy has been written.
                new JRO.JetEngine().CompactDatabase(JET_CONNECTION + strFile, JET_CONNECTION + strCompactFile);
                File.Delete(strFile);
                File.Move(strCompactFile, strFile);
            }
            catch (Exception e)
            {
                // Errors are only logged; the caller gets no result.
                OutputDebugString(ADOLAYER.DAL, "CompactDB", e.Message);
            }
        }
    }
}
