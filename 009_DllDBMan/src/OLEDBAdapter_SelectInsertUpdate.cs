/*
 * Gives the OLE DB adapter its select, insert and update operations against two databases: the
 * main one on m_OleDbConnection and the log one on m_OleLogDbConnection. Each method that queries
 * directly opens a connection with ConnectDB, builds a NIWOLEDBCommand, runs it, and calls
 * DisconnectDB in a finally block. The command is either filled inline or prepared by a GetXxxSP
 * helper from qryObj and mode. Select methods copy each row by column position into a new domain
 * object and append it to the caller's list, so reads must follow the column order the query
 * returns. Results come back as RET_TYPE: RET_ERROR when the connection fails,
 * RET_ERROR_DB_RECORDSET when the command throws, RET_SUCCESS otherwise. InsertUnit and the
 * Windows logon methods chain helpers that each open and close their own connection.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using CommonLib;
using CommonLib.Units;
using CommonLib.Control;
using CommonLib.ClientServerInterface;

namespace DllDBMan
{
    partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// Runs spSelectUserAndGroupList without parameters and appends one User per row to aUser.
        /// The list is not cleared first, so rows are added after whatever the caller passed in. If
        /// ConnectDB fails, aUser is left untouched and RET_ERROR is returned.
        /// </summary>
        public override RET_TYPE SelectUserList(ref List<BaseObj> aUser, BaseObj qryObj, QUERY_MODE mode)
        {

            // Starting at RET_ERROR means a failed connect reports that code without entering the
            // try block.
            RET_TYPE type = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand adoCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    adoCommand.CommandText = "spSelectUserAndGroupList";
                    OleDbDataReader oleDbDataReader = adoCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        // The index restarts at 0 for each row, and every read post-increments it.
                        // Column 0 is the UID, column 1 the type, and so on up to column 12 for
                        // the permission flags. Inserting or removing a read shifts every later
                        // column, so this must change together with the procedure's select list.
                        int index = 0;

                        User user = new User();

                        // The column is read as a signed Int32 and cast to the uint field type;
                        // the enum casts that follow work the same way on the raw integer.
                        user.m_nUID = (uint)oleDbDataReader.GetInt32(index++);
                        user.m_nType = (UNIT_TYPE)oleDbDataReader.GetInt32(index++);
                        user.m_nDepthP = oleDbDataReader.GetInt32(index++);
                        user.m_nDepthL = oleDbDataReader.GetInt32(index++);
                        user.m_nParentPID = (uint)oleDbDataReader.GetInt32(index++);
                        user.m_nParentLID = (uint)oleDbDataReader.GetInt32(index++);
                        // GetString throws on a NULL column. That jumps to the catch, so users
                        // already read stay in aUser even though the call reports
                        // RET_ERROR_DB_RECORDSET.
                        user.m_strName = oleDbDataReader.GetString(index++);
                        user.m_nStatus = oleDbDataReader.GetInt32(index++);
                        user.m_strDescription = oleDbDataReader.GetString(index++);
                        user.m_strPassword = oleDbDataReader.GetString(index++);
                        user.m_strPhone = oleDbDataReader.GetString(index++);
                        user.m_strEmail = oleDbDataReader.GetString(index++);
                        user.m_nFuncPermission = (USER_CAP)oleDbDataReader.GetInt32(index++);

                        // Each row becomes a separate User instance. The list holds them as
                        // BaseObj, so callers cast back to User.
                        aUser.Add(user);
                    }

                    oleDbDataReader.Close();

                    type = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    // The exception text is logged under the method name; the caller only receives
                    // the RET_ERROR_DB_RECORDSET code.
                    OutputDebugString(1, "SelectUserList", ex.Message);
                    type = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    // Runs on both success and failure, so the command is disposed and the
                    // connection released whichever way the try block ends.
                    adoCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return type;
        }

        /// <summary>
        /// Lets GetSelectStorageDiskWithSUIDNameSP prepare the procedure and its parameters from
        /// qryObj and mode, then reads two columns per row. Unlike SelectStorageDiskWithSUID, no
        /// name column is read here.
        /// </summary>
        public override RET_TYPE SelectStorageDiskWithSUIDName(ref List<BaseObj> aDisk, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE type = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand adoCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    // The command is passed by ref so the helper can set its text and parameters
                    // before ExecuteReader runs.
                    GetSelectStorageDiskWithSUIDNameSP(ref adoCommand, qryObj, mode);

                    OleDbDataReader oleDbDataReader = adoCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int index = 0;

                        DiskInfo disk = new DiskInfo();
                        // Column 0 is the disk status and column 1 the format status; both are
                        // cast straight from Int32 to their enums.
                        disk.m_nDiskStatus = (DISK_STATUS)oleDbDataReader.GetInt32(index++);
                        disk.m_nFormatStatus = (FORMAT_STATUS)oleDbDataReader.GetInt32(index++);

                        aDisk.Add(disk);
                    }

                    oleDbDataReader.Close();

                    type = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectStorageDiskWithSUIDName", ex.Message);
                    type = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    adoCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return type;
        }

        /// <summary>
        /// Same flow as SelectStorageDiskWithSUIDName but with GetSelectStorageDiskWithSUIDSP. Each
        /// row carries three columns: the name at 0, the disk status at 1 and the format status at
        /// 2.
        /// </summary>
        public override RET_TYPE SelectStorageDiskWithSUID(ref List<BaseObj> aDisk, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE type = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand adoCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    GetSelectStorageDiskWithSUIDSP(ref adoCommand, qryObj, mode);

                    OleDbDataReader oleDbDataReader = adoCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int index = 0;

                        DiskInfo disk = new DiskInfo();
                        // The name comes first here, so the status columns sit one position later
                        // than in the name-query variant.
                        disk.m_strName = oleDbDataReader.GetString(index++);
                        disk.m_nDiskStatus = (DISK_STATUS)oleDbDataReader.GetInt32(index++);
                        disk.m_nFormatStatus = (FORMAT_STATUS)oleDbDataReader.GetInt32(index++);

                        aDisk.Add(disk);
                    }

                    oleDbDataReader.Close();

                    type = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectStorageDiskWithSUID", ex.Message);
                    type = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    adoCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return type;
        }

        /// <summary>
        /// Runs spSelectEventSoundFileList without parameters. Each row yields an EventSoundFile
        /// from four columns: UID, type, display name and file name.
        /// </summary>
        public override RET_TYPE SelectEventSoundFileList(ref List<BaseObj> aFile, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    oleDbCommand.CommandText = "spSelectEventSoundFileList";

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;

                        EventSoundFile file = new EventSoundFile();

                        file.m_nUID = (uint)oleDbDataReader.GetInt32(nIndex++);
                        file.m_nType = (UNIT_TYPE)oleDbDataReader.GetInt32(nIndex++);
                        file.m_strName = oleDbDataReader.GetString(nIndex++);
                        file.m_strFileName = oleDbDataReader.GetString(nIndex++);

                        aFile.Add(file);
                    }

                    oleDbDataReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectEventSoundFileList", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Reads from the log database rather than the main one, so the command is bound to
        /// m_OleLogDbConnection and that same connection is released in finally.
        /// GetSelectLogWithTimeSP prepares the query from qryObj and mode.
        /// </summary>
        public override RET_TYPE SelectLogListWithType(ref List<BaseObj> aLog, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleLogDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleLogDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    GetSelectLogWithTimeSP(ref oleDbCommand, qryObj, mode);

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        // Column layout per row: 0 type, 1 time, 2 description, 3 user, 4 what, 5
                        // start time, 6 end time, 7 before, 8 after.
                        int nIndex = 0;

                        Log log = new Log();

                        log.m_nType = (LOG_TYPE)oleDbDataReader.GetInt32(nIndex++);

                        // Passing nIndex++ hands GetUTCDateTime the current column, here 1, and
                        // advances the index to 2. The string reads after it therefore stay
                        // aligned. The result is written through ref into the Log field.
                        GetUTCDateTime(ref log.m_nTime, nIndex++, oleDbDataReader);

                        log.m_strDescription = oleDbDataReader.GetString(nIndex++);
                        log.m_strUser = oleDbDataReader.GetString(nIndex++);
                        log.m_strWhat = oleDbDataReader.GetString(nIndex++);

                        // The start and end times are columns 5 and 6, read the same way as the
                        // entry time.
                        GetUTCDateTime(ref log.m_nStartTime, nIndex++, oleDbDataReader);

                        GetUTCDateTime(ref log.m_nEndTime, nIndex++, oleDbDataReader);

                        log.m_strBefore = oleDbDataReader.GetString(nIndex++);
                        log.m_strAfter = oleDbDataReader.GetString(nIndex++);

                        aLog.Add(log);
                    }

                    oleDbDataReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectLogListWithType", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleLogDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Runs spSelectScheduleRemoteBackupList without parameters and builds one
        /// ScheduleRemoteBackup per row from sixteen columns. The first nine columns have the same
        /// layout as the user rows: UID, type, two depths, two parent IDs, name, status,
        /// description.
        /// </summary>
        public override RET_TYPE SelectScheduleRemoteBackupList(ref List<BaseObj> aScheduleRemoteBackup, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    oleDbCommand.CommandText = "spSelectScheduleRemoteBackupList";

                    OleDbDataReader oleDbReader = oleDbCommand.ExecuteReader();

                    while (oleDbReader.Read())
                    {
                        int nIndex = 0;

                        ScheduleRemoteBackup scheduleRemoteBackup = new ScheduleRemoteBackup();

                        scheduleRemoteBackup.m_nUID = (uint)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nType = (UNIT_TYPE)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nDepthP = oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nDepthL = oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nParentPID = (uint)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nParentLID = (uint)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_strName = oleDbReader.GetString(nIndex++);
                        scheduleRemoteBackup.m_nStatus = oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_strDescription = oleDbReader.GetString(nIndex++);
                        // Columns 9 to 15 hold the schedule-specific values: cycle type, start
                        // day, start time (11, via GetUTCDateTime), duration, target data, drive
                        // and backup type.
                        scheduleRemoteBackup.m_nCycleType = (BACKUP_SCHEDULE_CYCLE_TYPE)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nStartBackupDayOfWeek = (DAY_WEEK_TYPE)oleDbReader.GetInt32(nIndex++);
                        GetUTCDateTime(ref scheduleRemoteBackup.m_tStartBackupTime, nIndex++, oleDbReader);
                        scheduleRemoteBackup.m_nBackupDuration = oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nBackupTargetData = (BACKUP_SCHEDULE_TARGET_DATA_TYPE)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_Drive = (DRIVE_INDEX)oleDbReader.GetInt32(nIndex++);
                        scheduleRemoteBackup.m_nBackupType = (BACKUP_TYPE)oleDbReader.GetInt32(nIndex++);

                        aScheduleRemoteBackup.Add(scheduleRemoteBackup);
                    }

                    oleDbReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectScheduleRemoteBackupList", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();

                    // The main connection is released here so the next method's ConnectDB starts
                    // from a closed connection.
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// GetSelectScheduleRemoteBackupLineListWithSRBUIDWeekSP prepares the filter from qryObj
        /// and mode. Each returned row becomes a line of six Int32 columns: parent LID, day of
        /// week, start hour and minute, end hour and minute.
        /// </summary>
        public override RET_TYPE SelectScheduleLineWithSRBUIDAndWeek(ref List<BaseObj> aScheduleRemoteBackupLine, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    GetSelectScheduleRemoteBackupLineListWithSRBUIDWeekSP(ref oleDbCommand, qryObj, mode);

                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                    while (oleDbDataReader.Read())
                    {
                        int nIndex = 0;
                        ScheduleRemoteBackupLine scheduleRemoteBackupLine = new ScheduleRemoteBackupLine();

                        scheduleRemoteBackupLine.m_nParentLID = (uint)oleDbDataReader.GetInt32(nIndex++);
                        // The day and the times are kept as plain integers, with no range check
                        // here.
                        scheduleRemoteBackupLine.m_nDayOfWeek = oleDbDataReader.GetInt32(nIndex++);
                        scheduleRemoteBackupLine.m_nStartHour = oleDbDataReader.GetInt32(nIndex++);
                        scheduleRemoteBackupLine.m_nStartMin = oleDbDataReader.GetInt32(nIndex++);
                        scheduleRemoteBackupLine.m_nEndHour = oleDbDataReader.GetInt32(nIndex++);
                        scheduleRemoteBackupLine.m_nEndMin = oleDbDataReader.GetInt32(nIndex++);

                        aScheduleRemoteBackupLine.Add(scheduleRemoteBackupLine);
                    }

                    oleDbDataReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectScheduleLineWithSRBUIDAndWeek", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Does not open a connection itself; it delegates to
        /// SelectWindowsLogonInfoFromWindowsLogonTable and wraps the result in a new StorageServer.
        /// One StorageServer is appended whatever the lookup returns. If the connection fails or no
        /// row matches, its ID and password are empty strings, and the lookup's return code is
        /// passed back.
        /// </summary>
        public override RET_TYPE SelectWindowsLogonFromWindowsLogon(ref List<BaseObj> aStorage, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            string strUserID = "";
            string strPassword = "";

            // The assignment on the line above is replaced here, so the returned code is exactly
            // the lookup's.
            retType = SelectWindowsLogonInfoFromWindowsLogonTable(ref strUserID, ref strPassword);

            StorageServer storage = new StorageServer();
            storage.m_SystemCfg.m_strWindowsID = strUserID;
            storage.m_SystemCfg.m_strWindowsPassword = strPassword;

            aStorage.Add(storage);

            return retType;
        }

        /// <summary>
        /// Same as SelectWindowsLogonFromWindowsLogon but backed by the lookup that reads the OrgID
        /// and OrgPWD columns. Those values still land in the same m_strWindowsID and
        /// m_strWindowsPassword fields.
        /// </summary>
        public override RET_TYPE SelectWindowsLogonInstallFromWindowsLogon(ref List<BaseObj> aStorage, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            string strUserID = "";
            string strPassword = "";

            retType = SelectWindowsLogonInstallInfoFromWindowsLogonTable(ref strUserID, ref strPassword);

            StorageServer storage = new StorageServer();
            storage.m_SystemCfg.m_strWindowsID = strUserID;
            storage.m_SystemCfg.m_strWindowsPassword = strPassword;

            aStorage.Add(storage);

            return retType;
        }

        /// <summary>
        /// Seeds the main database with plain-text INSERTs: three root units, a default
        /// administrator group and user with their User rows, and two default event sound files.
        /// The statements run one at a time in this order. If one throws, the rest are skipped,
        /// rows already written stay, and RET_ERROR_DB_RECORDSET is returned.
        /// </summary>
        public override RET_TYPE Initialize()
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                // A Text command is needed here because the statements are literal SQL built with
                // string.Format rather than stored procedure calls.
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.Text);

                try
                {
                    // The root units take UIDs 1, 2 and 3, and enum values are formatted in as
                    // integers. The VALUES lists are positional, so they must match the Unit
                    // table's column order exactly.
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES (1, {0}, 0, 0, 0, 0, 'System', 0, 'System root')", (int)UNIT_TYPE.PUBLIC_ROOT));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES (2, {0}, 0, 0, 0, 0, 'Schedule', 0, 'Schedule root')", (int)UNIT_TYPE.SCHEDULE_ROOT));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES (3, {0}, 0, 0, 0, 0, 'User Group', 0, 'User Group root')", (int)UNIT_TYPE.USER_GROUP_ROOT));
                    // The sixth value, 3, is the UID of the User Group root inserted just above,
                    // so the group's row points at that root.
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES ({0}, {1}, 0, 1, 0, 3, 'Administrator group', 0, 'Default User Group')", (int)DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID, (int)UNIT_TYPE.USER_GROUP));
                    // Each User row reuses the UID of the Unit row inserted just before it, so the
                    // Unit insert must come first. The permission value is GetAllPermission cast
                    // to int.
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [User] VALUES ({0}, {1}, '', '', '', {2})", (int)DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID, (int)UNIT_TYPE.USER_GROUP, (int)User.GetAllPermission()));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES ({0}, {1}, 0, 2, 0, 4, 'admin', 0, 'Default User')", (int)DEF_NETWORK.DEFAULT_ADMIN_UID, (int)UNIT_TYPE.USER));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [User] VALUES ({0}, {1}, '4321', '', '', {2})", (int)DEF_NETWORK.DEFAULT_ADMIN_UID, (int)UNIT_TYPE.USER, (int)User.GetAllPermission()));

                    // Add Event Sound
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES ({0}, {1}, 0, 0, 0, 0, 'alarm.wav', 0, 'Default alert sound')", (int)DEF_NETWORK.DEFAULT_ALERT_SOUND1_UID, (int)UNIT_TYPE.EVENT_SOUND_FILE));
                    // Each EventSoundFile row follows its Unit row and reuses the same UID.
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [EventSoundFile] VALUES ({0}, 'alarm.wav')", (int)DEF_NETWORK.DEFAULT_ALERT_SOUND1_UID));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [Unit] VALUES ({0}, {1}, 0, 0, 0, 0, 'notify.wav', 0, 'Default alert sound')", (int)DEF_NETWORK.DEFAULT_ALERT_SOUND2_UID, (int)UNIT_TYPE.EVENT_SOUND_FILE));
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [EventSoundFile] VALUES ({0}, 'notify.wav')", (int)DEF_NETWORK.DEFAULT_ALERT_SOUND2_UID));

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "Initialize", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Inserts the unit that GetUnitInsertSP builds from qryObj and mode. qryObj is passed by
        /// ref, so a UID assigned here is visible to the caller after the call.
        /// </summary>
        public override RET_TYPE InsertUnit(ref BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            // A UID is generated only when all three hold: qryObj is a Unit, mode is
            // INSERT_INCREASE_UID, and DBName equals "NIW_DB". In every other case the UID already
            // on qryObj is inserted as given.
            if (qryObj is Unit && mode == QUERY_MODE.INSERT_INCREASE_UID && DBName == "NIW_DB")
            {
                // Select ++UID
                uint nUID;

                // SelectNextUID opens and closes the main connection itself. It must finish before
                // ConnectDB is called below for the insert.
                SelectNextUID(out nUID);

                ((Unit)qryObj).m_nUID = nUID;
            }

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    GetUnitInsertSP(ref oleDbCommand, qryObj, mode);
                    oleDbCommand.ExecuteNonQuery();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    // The mode is added to the log tag, so failures can be told apart per insert
                    // mode.
                    string strMode = string.Format("InsertUnit [{0}]", mode);
                    OutputDebugString(1, strMode, ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Writes one entry to the log database through spInsertLog, building its nine parameters
        /// inline.
        /// </summary>
        public override RET_TYPE InsertLog(ref BaseObj qryObj)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleLogDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleLogDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    oleDbCommand.CommandText = "spInsertLog";

                    // The as-cast yields null when qryObj is not a Log. The first field access
                    // then throws, which lands in the catch and returns RET_ERROR_DB_RECORDSET.
                    Log log = qryObj as Log;

                    // OLE DB binds stored procedure parameters by position, not by name. The order
                    // of these Add calls must match the procedure's parameter order, and the names
                    // only document it.
                    OleDbParameter prmType = new OleDbParameter("@Type", System.Data.OleDb.OleDbType.Integer);
                    prmType.Value = log.m_nType;
                    oleDbCommand.Parameters.Add(prmType);

                    // The three time values are sent as OleDbType.Date parameters.
                    OleDbParameter prmTime = new OleDbParameter("@Time", System.Data.OleDb.OleDbType.Date);
                    prmTime.Value = log.m_nTime;
                    oleDbCommand.Parameters.Add(prmTime);

                    OleDbParameter prmDesc = new OleDbParameter("@Description", System.Data.OleDb.OleDbType.VarChar, 128);
                    prmDesc.Value = log.m_strDescription;
                    oleDbCommand.Parameters.Add(prmDesc);

                    OleDbParameter prmUser = new OleDbParameter("@User", System.Data.OleDb.OleDbType.VarChar, 32);
                    prmUser.Value = log.m_strUser;
                    oleDbCommand.Parameters.Add(prmUser);

                    OleDbParameter prmWhat = new OleDbParameter("@What", System.Data.OleDb.OleDbType.VarChar, 64);
                    prmWhat.Value = log.m_strWhat;
                    oleDbCommand.Parameters.Add(prmWhat);

                    OleDbParameter prmStartTime = new OleDbParameter("@StartTime", System.Data.OleDb.OleDbType.Date);
                    prmStartTime.Value = log.m_nStartTime;
                    oleDbCommand.Parameters.Add(prmStartTime);

                    OleDbParameter prmEndTime = new OleDbParameter("@EndTime", System.Data.OleDb.OleDbType.Date);
                    prmEndTime.Value = log.m_nEndTime;
                    oleDbCommand.Parameters.Add(prmEndTime);

                    OleDbParameter prmBefore = new OleDbParameter("@Before", System.Data.OleDb.OleDbType.VarChar, 32);
                    prmBefore.Value = log.m_strBefore;
                    oleDbCommand.Parameters.Add(prmBefore);

                    OleDbParameter prmAfter = new OleDbParameter("@After", System.Data.OleDb.OleDbType.VarChar, 32);
                    prmAfter.Value = log.m_strAfter;
                    oleDbCommand.Parameters.Add(prmAfter);

                    oleDbCommand.ExecuteNonQuery();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "InsertLog", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    // Only the log connection is opened in this method, so only that one is
                    // released.
                    DisconnectDB(m_OleLogDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Finds the UID for a new Unit. When UIDs 1..n are all taken, it returns n + 1; otherwise
        /// it returns the lowest missing UID. Example: UIDs {1, 2, 4, 5} give a count of 4 and a
        /// max of 5, so the gap scan returns 3. An empty table gives a count of 0 and a max of 0,
        /// so the result is 1.
        /// </summary>
        RET_TYPE SelectNextUID(out uint nUID)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            // The out parameter must be assigned on every path, so it starts at 0. It stays 0 if
            // the connection fails or no branch below sets it.
            nUID = 0;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.Text);

                try
                {
                    oleDbCommand.CommandText = "SELECT COUNT(UID) FROM Unit";
                    OleDbDataReader oleDbReader = oleDbCommand.ExecuteReader();
                    // COUNT always returns one row, so a single Read is enough before GetInt32(0).
                    oleDbReader.Read();
                    int nCount = oleDbReader.GetInt32(0);
                    oleDbReader.Close();

                    int nMaxUID = 0;

                    // MAX over an empty table returns NULL, which GetInt32 cannot read, so that
                    // query is skipped when the count is 0 and nMaxUID stays 0.
                    if (nCount > 0)
                    {
                        oleDbCommand.CommandText = "SELECT MAX(UID) FROM Unit";

                        oleDbReader = oleDbCommand.ExecuteReader();
                        oleDbReader.Read();
                        nMaxUID = oleDbReader.GetInt32(0);
                        oleDbReader.Close();
                    }

                    // Equal count and max means there is no gap among positive unique UIDs, so the
                    // next free value is max + 1. For example, UIDs {1, 2, 3} give 4.
                    if (nCount == nMaxUID)
                    {
                        nUID = (uint)nMaxUID + 1;
                    }
                    else if (nCount < nMaxUID)
                    {
                        List<uint> aUID = new List<uint>();

                        // The ORDER BY is what makes position i line up with the expected UID i +
                        // 1.
                        oleDbCommand.CommandText = "SELECT UID FROM Unit ORDER BY UID";

                        oleDbReader = oleDbCommand.ExecuteReader();

                        while (oleDbReader.Read())
                            aUID.Add((uint)oleDbReader.GetInt32(0));

                        oleDbReader.Close();

                        // The first index whose UID is not i + 1 marks the hole. For {1, 3, 4},
                        // index 1 holds 3 instead of 2, so 2 is returned.
                        for (int i = 0; i < aUID.Count; i++)
                        {
                            uint nCurrentUID = aUID[i];

                            if (nCurrentUID != (uint)(i + 1))
                            {
                                nUID = (uint)(i + 1);
                                break;
                            }
                        }
                    }

                    // If the count exceeds the max, for example with duplicate or non-positive
                    // UIDs, neither branch sets nUID. RET_SUCCESS is still returned with nUID at
                    // 0.
                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectNextUID", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Lets GetUnitUpdateSP prepare the update from qryObj and mode, then executes it. The
        /// affected-row count from ExecuteNonQuery is not inspected, so an update that matches no
        /// row still returns RET_SUCCESS.
        /// </summary>
        public override RET_TYPE UpdateUnit(BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    GetUnitUpdateSP(ref oleDbCommand, qryObj, mode);
                    oleDbCommand.ExecuteNonQuery();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateUnit", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Copies the Windows ID and password stored in the WindowsLogon table into the storage
        /// server record for the local storage UID. Each step opens and closes its own connection.
        /// </summary>
        public override RET_TYPE SyncWindowsLogonFromWindowsLogonTable()
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            // Update Table StorageServer Userinfo
            string strUserID = "";
            string strPassword = "";

            retType = SelectWindowsLogonInfoFromWindowsLogonTable(ref strUserID, ref strPassword);

            // Strips embedded NUL characters from both values before they are written. For
            // example, "abc\0\0" becomes "abc".
            strUserID = strUserID.Replace("\0", "");
            strPassword = strPassword.Replace("\0", "");

            // The update runs regardless of the lookup's result, using empty strings if nothing
            // was read. Only the update's code is returned.
            retType = UpdateWindowsLogonInfoToStorageServerTable(strUserID, strPassword);

            return retType;
        }

        /// <summary>
        /// Inserts a single WindowsLogon row whose ID and password are empty strings, using a
        /// literal Text command.
        /// </summary>
        RET_TYPE InitWindowsLogonInfo()
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.Text);

                try
                {
                    oleDbCommand.CommandTextExecuteNonQuery(string.Format("INSERT INTO [WindowsLogon] VALUES (9, '', '')"));

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "InitWindowsLogonInfo", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }

        /// <summary>
        /// Reads the ID and PWD columns of the WindowsLogon row whose StorageUID is the local
        /// storage UID into the two ref arguments.
        /// </summary>
        RET_TYPE SelectWindowsLogonInfoFromWindowsLogonTable(ref string strUserName, ref string strPassword)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.Text);

                try
                {
                    oleDbCommand.CommandText = string.Format("SELECT [ID], [PWD] FROM [WindowsLogon] WHERE [StorageUID] = {0}", DEF_NETWORK.LOCAL_STORAGE_UID);

                    OleDbDataReader oleDbReader = oleDbCommand.ExecuteReader();

                    // If several rows match, each one overwrites the previous, so the last row
                    // read wins. If none match, the caller's initial strings are left as they
                    // were.
                    while (oleDbReader.Read())
                    {
                        int nIndex = 0;

                        strUserName = oleDbReader.GetString(nIndex++);
                        strPassword = oleDbReader.GetString(nIndex++);
                    }

                    oleDbReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectWindowsLogonInfoFromWindowsLogonTable", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }
            return retType;
        }

        /// <summary>
        /// Same lookup as SelectWindowsLogonInfoFromWindowsLogonTable, but it reads the OrgID and
        /// OrgPWD columns of the local storage row.
        /// </summary>
        RET_TYPE SelectWindowsLogonInstallInfoFromWindowsLogonTable(ref string strUserName, ref string strPassword)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.Text);

                try
                {
                    oleDbCommand.CommandText = string.Format("SELECT [OrgID], [OrgPWD] FROM [WindowsLogon] WHERE [StorageUID] = {0}", DEF_NETWORK.LOCAL_STORAGE_UID);

                    OleDbDataReader oleDbReader = oleDbCommand.ExecuteReader();

                    while (oleDbReader.Read())
                    {
                        int nIndex = 0;

                        strUserName = oleDbReader.GetString(nIndex++);
                        strPassword = oleDbReader.GetString(nIndex++);
                    }

                    oleDbReader.Close();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectWindowsLogonInstallInfoFromWindowsLogonTable", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    oleDbCommand.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }
            return retType;
        }

        /// <summary>
        /// Calls spUpdateWindowsLogon with the local storage UID and the given ID and password. The
        /// three parameters are added in the procedure's positional order, and the strings are
        /// declared as VarChar of size 32.
        /// </summary>
        RET_TYPE UpdateWindowsLogonInfoToStorageServerTable(string strUserName, string strPassword)
        {
            RET_TYPE retType = RET_TYPE.RET_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand oleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, System.Data.CommandType.StoredProcedure);

                try
                {
                    oleDbCommand.CommandText = "spUpdateWindowsLogon";

                    OleDbParameter prmUID = new OleDbParameter("@UID", System.Data.OleDb.OleDbType.Integer);
                    // The UID is fixed to the local storage, so this method never touches another
                    // storage's record.
                    prmUID.Value = (int)DEF_NETWORK.LOCAL_STORAGE_UID;
                    oleDbCommand.Parameters.Add(prmUID);

                    OleDbParameter prmUserID = new OleDbParameter("@WindowsID", System.Data.OleDb.OleDbType.VarChar, 32);
                    prmUserID.Value = strUserName;
                    oleDbCommand.Parameters.Add(prmUserID);

                    OleDbParameter prmPassword = new OleDbParameter("@WindowsPwd", System.Data.OleDb.OleDbType.VarChar, 32);
                    prmPassword.Value = strPassword;
                    oleDbCommand.Parameters.Add(prmPassword);

                    oleDbCommand.ExecuteNonQuery();

                    retType = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateWindowsLogonInfoToStorageServerTable", ex.Message);
                    retType = RET_TYPE.RET_ERROR_DB_RECORDSET;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return retType;
        }
    }
}
