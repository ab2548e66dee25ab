/*
 * Implements the delete side of the OLEDB database adapter. It removes configuration rows by unit
 * UID, status or type, clears child link tables, prunes log rows through stored procedures, and
 * copies Windows logon values from one table to another. Every public method follows the same
 * pattern: open a shared connection field with ConnectDB, build a NIWOLEDBCommand on it, run its
 * statements inside try, log any exception with OutputDebugString and return RT_ERROR_DBMAN_OLEDB,
 * then call DisconnectDB in finally. If ConnectDB fails, nothing runs and RT_ERROR is returned.
 * Configuration statements use m_OleDbConnection and log statements use m_OleLogDbConnection,
 * while the private GetSelect helpers only fill in a caller's command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.OleDb;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using CommonLib.Configuration;
using CommonLib.Message;
using CommonLib.Policy;

using DllDBMan;

namespace DllDBMan
{
    /// <summary>
    /// OLEDB 기능 구현
    /// </summary>
    internal partial class OLEDBAdapter : ADOManager
    {
        /// <summary>
        /// Copies the Windows logon pair stored on the local storage-server row into the
        /// WindowsLogon row for that same storage UID. If the select step fails, its result is
        /// returned and nothing is updated; otherwise the value returned is the outcome of the update step.
        /// </summary>
        public override RET_TYPE SyncWindowsLogonFromStorageServerTable()
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;
            string userName = "";
            string password = "";

            // Both values are read first. A failed select, including a failed connection reported
            // as RT_ERROR, returns here, so the WindowsLogon row is never overwritten with the
            // empty defaults.
            ret = SelectWindowsLogonInfoFromStorageServerTable(ref userName, ref password);
            if (ret != RET_TYPE.RT_SUCCESS)
                return ret;

            // Strips every NUL character from each value separately, so a value read as "ab\0\0"
            // is written back as "ab".
            userName = userName.Replace("\0", "");
            password = password.Replace("\0", "");

            // The select step has already disconnected, so this step opens the connection again on
            // its own. Its return value becomes the method's result.
            ret = UpdateWindowsLogonInfoToWindowsLogonTable(userName, password);

            return ret;
        }

        /// <summary>
        /// Reads WindowsID and WindowsPwd from the StorageServer row whose UID is
        /// DEF_NETWORK.LOCAL_STORAGE_UID into the ref arguments. With no matching row the arguments
        /// keep what the caller passed and the result is still RT_SUCCESS. With several rows, the
        /// last row read wins.
        /// </summary>
        private RET_TYPE SelectWindowsLogonInfoFromStorageServerTable(ref string strUserName, ref string strPassword)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
            // The command is bound to the shared connection opened just above, and it is disposed
            // in finally before the disconnect.
            NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    // The UID is formatted into the SQL text as a numeric literal rather than
                    // bound as a parameter.
                    m_OleDbCommand.CommandText = string.Format(@"SELECT [WindowsID], [WindowsPwd] FROM [StorageServer] WHERE [UID] = {0}",
                        DEF_NETWORK.LOCAL_STORAGE_UID);
                    // The reader is opened on the shared connection, and every row is drained in
                    // the loop before it is closed.
                    OleDbDataReader oleDbReader = m_OleDbCommand.ExecuteReader();
                    while (oleDbReader.Read())
                    {
                        // The column index restarts at 0 for each row, matching the SELECT order:
                        // 0 is WindowsID and 1 is WindowsPwd.
                        int strIndex = 0;

                        // GetString throws on a NULL column value, which lands in the catch and
                        // yields RT_ERROR_DBMAN_OLEDB.
                        strUserName = oleDbReader.GetString(strIndex++);
                        strPassword = oleDbReader.GetString(strIndex++);
                    }

                    // If Read or GetString throws, this close is skipped, and cleanup then relies
                    // on the finally block disposing the command and disconnecting.
                    oleDbReader.Close();
                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "SelectWindowsLogonInfoFromStorageServerTable", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    m_OleDbCommand.Dispose();
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Writes the given pair into the WindowsLogon row for the local storage UID, storing a
        /// null argument as an empty string. The affected-row count is not checked, so RT_SUCCESS
        /// means only that the statement ran, even if no row matched.
        /// </summary>
        private RET_TYPE UpdateWindowsLogonInfoToWindowsLogonTable(string strUserName, string strPassword)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
            NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    // The two ? markers are OLE DB positional placeholders. Values bind in the
                    // order the parameters are added, not by name, so @ID must be added before
                    // @PWD to match the SET clause.
                    m_OleDbCommand.CommandText = String.Format(@"UPDATE [WindowsLogon] SET [ID] = ?, [PWD] = ? WHERE [StorageUID] = {0}",
                        DEF_NETWORK.LOCAL_STORAGE_UID
                        );

                    // VarWChar sends the values as Unicode text.
                    OleDbParameter parameterID = new OleDbParameter("@ID", OleDbType.VarWChar);
                    parameterID.Value = strUserName ?? string.Empty;
                    m_OleDbCommand.Parameters.Add(parameterID);

                    OleDbParameter parameterPWD = new OleDbParameter("@PWD", OleDbType.VarWChar);
                    parameterPWD.Value = strPassword ?? string.Empty;
                    m_OleDbCommand.Parameters.Add(parameterPWD);

                    // Executes with both values bound and discards the affected-row count.
                    m_OleDbCommand.ExecuteNonQuery();


                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "UpdateWindowsLogonInfoToWindowsLogonTable", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Empties fourteen configuration tables in the listed order on one command. An exception
        /// on any statement stops the sequence, so tables after the failing one keep their rows
        /// while earlier ones are already empty. Only these fourteen tables are touched.
        /// </summary>
        public override RET_TYPE DeleteAll()
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    // MasterServer is cleared first and ScheduleRemoteBackup last, with Unit
                    // cleared after the type-specific tables.
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [MasterServer]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [StorageServer]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Device]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Camera]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Video]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Site]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Layout]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [AlarmIn]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [AlarmOut]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [User]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Holiday]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [ScheduleRecord]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [Unit]");
                    m_OleDbCommand.CommandTextExecuteNonQuery(@"DELETE FROM [ScheduleRemoteBackup]");

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    // collect & Write Error.
                    OutputDebugString(1, "DeleteAll", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes one unit identified by m_nUID. It removes the row in the table that matches the
        /// unit's type, then link rows in child tables for storage, device and camera types, and
        /// finally the Unit row itself. qryObj must be a Unit; any other type makes the cast yield
        /// null, the property access throws, and the method returns RT_ERROR_DBMAN_OLEDB.
        /// </summary>
        public override RET_TYPE DeleteUnitWithUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    Unit unit = qryObj as Unit;
                    string strCommand = "";

                    // Picks the type-specific table. Storage types delete their StorageDisk rows
                    // here by StorageUID, and their StorageServer row is removed in the follow-up
                    // block below.
                    switch (unit.m_nType)
                    {
                        case UNIT_TYPE.MASTER_SERVER:
                            strCommand = string.Format(@"DELETE FROM [MasterServer] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.STORAGE:
                        case UNIT_TYPE.STORAGE_SERVER:
                            strCommand = string.Format(@"DELETE FROM [StorageDisk] WHERE [StorageUID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.ENCODER:
                        case UNIT_TYPE.DECODER:
                        case UNIT_TYPE.ENCODER_I:
                        case UNIT_TYPE.DIGITAL_INPUT:
                        case UNIT_TYPE.DIGITAL_OUTPUT:
                            strCommand = string.Format(@"DELETE FROM [Device] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.CAMERA:
                            strCommand = string.Format(@"DELETE FROM [Camera] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.VIDEO:
                            strCommand = string.Format(@"DELETE FROM [Video] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.LAYOUT:
                            strCommand = string.Format(@"DELETE FROM [Layout] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.SITE:
                            strCommand = string.Format(@"DELETE FROM [Site] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.ALARM_IN:
                            strCommand = string.Format(@"DELETE FROM [AlarmIn] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.ALARM_OUT:
                            strCommand = string.Format(@"DELETE FROM [AlarmOut] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.SCHEDULE_RECORD:
                            strCommand = string.Format(@"DELETE FROM [ScheduleRecord] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.HOLIDAY:
                            strCommand = string.Format(@"DELETE FROM [Holiday] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.EMAIL:
                            strCommand = string.Format(@"DELETE FROM [Email] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.BACKUP_SCHEDULE:
                            strCommand = string.Format(@"DELETE FROM [BackupSchedule] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.BACKUP_REMOTE:
                            strCommand = string.Format(@"DELETE FROM [BackupRemote] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        // User groups and users share the User table, so both type values target
                        // the same row by UID.
                        case UNIT_TYPE.USER_GROUP:
                        case UNIT_TYPE.USER:
                            strCommand = string.Format(@"DELETE FROM [User] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.MULTIMEDIA:
                            strCommand = string.Format(@"DELETE FROM [EventSoundFile] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                        case UNIT_TYPE.SCHEDULE_REMOTE_BACKUP:
                            strCommand = string.Format(@"DELETE FROM [ScheduleRemoteBackup] WHERE [UID] = {0};", unit.m_nUID);
                            break;
                    }

                    // The type-specific row is removed before the Unit row, which comes last for
                    // every type.
                    m_OleDbCommand.CommandTextExecuteNonQuery(strCommand);

                    // For STORAGE or STORAGE_SERVER with UID 5, the full sequence is StorageDisk
                    // where StorageUID = 5, then StorageServer where UID = 5, then Unit where UID
                    // = 5.
                    if (unit.m_nType == UNIT_TYPE.STORAGE || unit.m_nType == UNIT_TYPE.STORAGE_SERVER)
                    {
                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            string.Format(@"DELETE FROM [StorageServer] WHERE [UID] = {0};",
                            unit.m_nUID
                            ));
                    }
                    else if (unit.m_nType == UNIT_TYPE.ENCODER ||
                        unit.m_nType == UNIT_TYPE.DIGITAL_INPUT ||
                        unit.m_nType == UNIT_TYPE.DIGITAL_OUTPUT ||
                        unit.m_nType == UNIT_TYPE.ENCODER_I ||
                        unit.m_nType == UNIT_TYPE.DECODER)
                    {
                        // The five device types also drop their BackupRemoteDevice links, matched
                        // on DeviceUID.
                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            string.Format(@"DELETE FROM [BackupRemoteDevice] WHERE [DeviceUID] = {0};",
                            unit.m_nUID
                            ));
                    }
                    else if (unit.m_nType == UNIT_TYPE.CAMERA)
                    {
                        // A camera is unlinked from four tables keyed by CameraUID: alarm inputs,
                        // email camera-alarm links, email camera links and backup schedule
                        // cameras.
                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            String.Format(
                            @"DELETE FROM [CameraAlarmIn] WHERE [CameraUID] = {0};",
                            unit.m_nUID
                            ));

                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            String.Format(
                            @"DELETE FROM [EmailCameraAlarm] WHERE [CameraUID] = {0};",
                            unit.m_nUID
                            ));

                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            String.Format(
                            @"DELETE FROM [EmailCamera] WHERE [CameraUID] = {0};",
                            unit.m_nUID
                            ));

                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            String.Format(
                            @"DELETE FROM [BackupScheduleCamera] WHERE [CameraUID] = {0};",
                            unit.m_nUID
                            ));
                    }

                    // This delete runs for every type, including those with no follow-up block.
                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [Unit] WHERE [UID] = {0};",
                        unit.m_nUID
                        ));

                    // Success is reported even when no row matched, because affected counts are
                    // not checked.
                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteUnitWithUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes every unit whose Status equals qryObj's m_nStatus. It first collects all
        /// matching UIDs and closes the reader before issuing further commands on the same command
        /// object. Then, for each UID, it looks up the Type, deletes the type-specific row and
        /// finally the Unit row. An exception stops the loop, and units already processed stay
        /// deleted; with no matching rows the loop is skipped and RT_SUCCESS is returned.
        /// </summary>
        public override RET_TYPE DeleteUnitWithStatus(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    Unit unit = qryObj as Unit;
                    string strCommand = "";
                    List<uint> ids = new List<uint>();
                    // The status value is formatted into the SQL as a number.
                    strCommand = string.Format(@"SELECT [UID] FROM [Unit] WHERE [Status] = {0}", unit.m_nStatus);
                    m_OleDbCommand.CommandText = strCommand;
                    OleDbDataReader oleDbReader = m_OleDbCommand.ExecuteReader();

                    while (oleDbReader.Read())
                    {
                        // The UID is read as a 32-bit signed value and cast to uint, so a stored
                        // 42 becomes 42u.
                        ids.Add((uint)oleDbReader.GetInt32(0));
                    }

                    // Closing here is required, because the same command and connection are reused
                    // for the per-UID queries below.
                    oleDbReader.Close();

                    UNIT_TYPE type = UNIT_TYPE.BASE;

                    // Each iteration issues one SELECT and two or three DELETEs, so N matching
                    // units cost at least 3N statements.
                    for (int i = 0; i < ids.Count; i++)
                    {
                        strCommand = string.Format(@"SELECT [Type] FROM [Unit] WHERE [UID] = {0}", ids[i]);
                        m_OleDbCommand.CommandText = strCommand;
                        oleDbReader = m_OleDbCommand.ExecuteReader();
                        // The result of Read is not checked. If the row is gone, GetInt32 throws
                        // into the catch.
                        oleDbReader.Read();
                        // The stored integer is cast directly to UNIT_TYPE.
                        type = (UNIT_TYPE)oleDbReader.GetInt32(0);
                        oleDbReader.Close();

                        // This mapping is narrower than the one in DeleteUnitWithUID. STORAGE
                        // deletes its StorageServer row directly, and no StorageDisk or link-table
                        // rows are touched here.
                        switch (type)
                        {
                            case UNIT_TYPE.MASTER_SERVER:
                                strCommand = string.Format(@"DELETE FROM [MasterServer] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.STORAGE:
                                strCommand = string.Format(@"DELETE FROM [StorageServer] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.ENCODER:
                            case UNIT_TYPE.DECODER:
                            case UNIT_TYPE.ENCODER_I:
                            case UNIT_TYPE.DIGITAL_INPUT:
                            case UNIT_TYPE.DIGITAL_OUTPUT:
                                strCommand = string.Format(@"DELETE FROM [Device] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.CAMERA:
                                strCommand = string.Format(@"DELETE FROM [Camera] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.VIDEO:
                                strCommand = string.Format(@"DELETE FROM [Video] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.LAYOUT:
                                strCommand = string.Format(@"DELETE FROM [Layout] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.SITE:
                                strCommand = string.Format(@"DELETE FROM [Site] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.ALARM_IN:
                                strCommand = string.Format(@"DELETE FROM [AlarmIn] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.ALARM_OUT:
                                strCommand = string.Format(@"DELETE FROM [AlarmOut] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.HOLIDAY:
                                strCommand = string.Format(@"DELETE FROM [Holiday] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.USER_GROUP:
                            case UNIT_TYPE.USER:
                                strCommand = string.Format(@"DELETE FROM [User] WHERE [UID] = {0};", ids[i]);
                                break;
                            case UNIT_TYPE.MULTIMEDIA:
                                strCommand = string.Format(@"DELETE FROM [EventSoundFile] WHERE [UID] = {0};", ids[i]);
                                break;
                        }

                        m_OleDbCommand.CommandTextExecuteNonQuery(strCommand);

                        // SCHEDULE_RECORD units have their ScheduleRecord row removed in this
                        // separate step.
                        if (type == UNIT_TYPE.SCHEDULE_RECORD)
                        {
                            m_OleDbCommand.CommandTextExecuteNonQuery(
                                String.Format(
                                @"DELETE FROM [ScheduleRecord] WHERE [UID] = {0};",
                                ids[i]
                                ));
                        }

                        // The Unit row for the current UID is removed last in each iteration.
                        m_OleDbCommand.CommandTextExecuteNonQuery(
                            String.Format(
                            @"DELETE FROM [Unit] WHERE [UID] = {0};",
                            ids[i]
                            ));
                    }

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteUnitWithStatus", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes Unit rows by Type, and only the Unit table is touched. Only STORAGE is carried
        /// over from qryObj. For any other m_nType the value used stays 0, so the statement becomes
        /// DELETE FROM [Unit] WHERE [Type] = 0.
        /// </summary>
        public override RET_TYPE DeleteUnitWithType(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    Unit unit = qryObj as Unit;
                    int type = 0;

                    if (unit.m_nType == UNIT_TYPE.STORAGE)
                        type = (int)UNIT_TYPE.STORAGE;

                    // For a STORAGE qryObj, this removes every storage unit row at once, whatever
                    // its UID.
                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [Unit] WHERE [Type] = {0};",
                        type
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteUnitWithType", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes the StorageDisk rows whose StorageUID equals qryObj's m_nStorageUID and whose
        /// Name equals m_strName. qryObj must be a DiskInfo, or the property access throws into the
        /// catch.
        /// </summary>
        public override RET_TYPE DeleteStorageDiskWithSUIDName(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    DiskInfo diskInfo = qryObj as DiskInfo;

                    // The storage UID is formatted into the text, while the name is bound through
                    // the single ? placeholder. A null name binds as an empty string, which
                    // matches only rows whose Name is empty.
                    m_OleDbCommand.CommandText = String.Format(
                        @"DELETE FROM [StorageDisk] WHERE [StorageUID] = {0} AND [Name] = ?;",
                        diskInfo.m_nStorageUID
                        );

                    OleDbParameter parameterName = new OleDbParameter("@Name", OleDbType.VarWChar);
                    parameterName.Value = diskInfo.m_strName ?? string.Empty;
                    m_OleDbCommand.Parameters.Add(parameterName);

                    // Executes with the one bound parameter, and the affected-row count is not
                    // inspected.
                    m_OleDbCommand.ExecuteNonQuery();

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteStorageDiskWithSUIDName", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes every ScheduleLine row whose ScheduleUID is the schedule's m_nUID, leaving the
        /// schedule's own row in place.
        /// </summary>
        public override RET_TYPE DeleteScheduleLineWithSUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    ScheduleRecord schedule = qryObj as ScheduleRecord;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [ScheduleLine] WHERE [ScheduleUID] = {0};",
                        schedule.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteScheduleLineWithSUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Clears four email child tables for one email UID: receivers, CC entries, camera links
        /// and camera-alarm links. The Email row itself stays. A failure partway leaves the later
        /// tables untouched.
        /// </summary>
        public override RET_TYPE DeleteEmailReceiverCCCameraWithEUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    Email email = qryObj as Email;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [EmailReceiver] WHERE [EmailUID] = {0};",
                        email.m_nUID
                        ));

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [EmailCC] WHERE [EmailUID] = {0};",
                        email.m_nUID
                        ));

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [EmailCamera] WHERE [EmailUID] = {0};",
                        email.m_nUID
                        ));

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [EmailCameraAlarm] WHERE [EmailUID] = {0};",
                        email.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteEmailReceiverCCCameraWithEUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes the camera links of one backup schedule, matched on BackupScheduleUID, and
        /// leaves the schedule row in place.
        /// </summary>
        public override RET_TYPE DeleteBackupScheduleCameraWithBSUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    BackupSchedule bs = qryObj as BackupSchedule;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [BackupScheduleCamera] WHERE [BackupScheduleUID] = {0};",
                        bs.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteBackupScheduleCameraWithBSUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes the alarm-input links of one camera by CameraUID. The same delete also runs
        /// inside DeleteUnitWithUID when a camera unit is removed.
        /// </summary>
        public override RET_TYPE DeleteCameraAlarmInWithCUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    Camera camera = qryObj as Camera;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [CameraAlarmIn] WHERE [CameraUID] = {0};",
                        camera.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteCameraAlarmInWithCUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes all camera links of one user group by UserGroupUID. qryObj is read as a User,
        /// the same type DeleteUnitWithUID uses for both groups and users.
        /// </summary>
        public override RET_TYPE DeleteUserGroupCameraWithUGUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    User ug = qryObj as User;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(@"DELETE FROM [UserGroupCamera] WHERE [UserGroupUID] = {0};",
                        ug.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteUserGroupCameraWithUGUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Prunes log rows through the spDeleteLogWithDuration stored procedure on the log
        /// connection. The cutoff passed in is midnight UTC of the day that lies m_nLogDuration - 1
        /// days before today.
        /// </summary>
        public override RET_TYPE DeleteLogWithDuration(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleLogDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleLogDbCommand = new NIWOLEDBCommand(m_OleLogDbConnection, CommandType.StoredProcedure);

                try
                {
                    SystemCfg SysCfg = qryObj as SystemCfg;

                    // With m_nLogDuration = 7 the clock moves back 6 days, with 1 it stays on
                    // today, and with 0 it moves one day forward.
                    DateTime curDate = DateTime.UtcNow.AddDays(-(SysCfg.m_nLogDuration - 1));

                    // Rebuilding the value from its date parts drops the time of day, so the
                    // cutoff falls on a day boundary, and the Kind stays Utc.
                    DateTime utcDurationDate = new DateTime(
                        curDate.Year,
                        curDate.Month,
                        curDate.Day,
                        0,
                        0,
                        0,
                        DateTimeKind.Utc
                        );

                    // CommandText holds only the procedure name, because the command was built
                    // with CommandType.StoredProcedure.
                    m_OleLogDbCommand.CommandText = "spDeleteLogWithDuration";

                    // The single parameter carries the cutoff as an OLE DB date value.
                    OleDbParameter parameterDurationDate = new OleDbParameter("@DurationDate", OleDbType.Date);
                    parameterDurationDate.Value = utcDurationDate;
                    m_OleLogDbCommand.Parameters.Add(parameterDurationDate);

                    m_OleLogDbCommand.ExecuteNonQuery();

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteLogWithDuration", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleLogDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs a log delete stored procedure on the log connection. GetLogDeleteSP receives the
        /// command by reference together with qryObj and sets it up. This method only executes the
        /// command and maps any exception to RT_ERROR_DBMAN_OLEDB.
        /// </summary>
        public override RET_TYPE DeleteLogSearch(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleLogDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleLogDbCommand = new NIWOLEDBCommand(m_OleLogDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetLogDeleteSP(ref m_OleLogDbCommand, qryObj);

                    m_OleLogDbCommand.ExecuteNonQuery();

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteLogSearch", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleLogDbConnection);
                }
            }

            return ret;
        }

        /// <summary>
        /// Removes every ScheduleRemoteBackupLine row for one ScheduleRemoteBackup UID. The parent
        /// row stays; DeleteUnitWithUID removes it separately.
        /// </summary>
        public override RET_TYPE DeleteScheduleRemoteBackupLineWithSRBUID(BaseObj qryObj)
        {
            RET_TYPE ret = RET_TYPE.RT_ERROR;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RT_SUCCESS)
            {
        NIWOLEDBCommand m_OleDbCommand = new NIWOLEDBCommand(m_OleDbConnection, CommandType.Text);

                try
                {
                    ScheduleRemoteBackup schedule = qryObj as ScheduleRemoteBackup;

                    m_OleDbCommand.CommandTextExecuteNonQuery(
                        String.Format(
                        @"DELETE FROM [ScheduleRemoteBackupLine] WHERE [ScheduleRemoteBackupUID] = {0};",
                        schedule.m_nUID
                        ));

                    ret = RET_TYPE.RT_SUCCESS;
                }
                catch (Exception ex)
                {
                    OutputDebugString(1, "DeleteScheduleRemoteBackupLineWithSRBUID", ex.Message);
                    ret = RET_TYPE.RT_ERROR_DBMAN_OLEDB;
                }
                finally
                {
                    DisconnectDB(m_OleDbConnection);
                }
            }

            return ret;
        }

        // Select
        private void GetSelectRootSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            // Chooses the root-node Unit query for four family modes, and any other mode leaves
            // CommandText unchanged. It sets plain SELECT text, so the command must be a Text
            // command to run it. qryObj is not read.
            switch(mode)
            {
                case QUERY_MODE.USER_GROUP_FAMILY:
                    oleDbCommand.CommandText = string.Format(
                        "SELECT * FROM Unit WHERE Type={0};", (int)UNIT_TYPE.USER_GROUP_ROOT
                        );
                    break;
                case QUERY_MODE.USER_FAMILY:
                    oleDbCommand.CommandText = string.Format(
                        "SELECT * FROM Unit WHERE Type={0};", (int)UNIT_TYPE.USER_ROOT
                        );
                    break;
                case QUERY_MODE.SITE_FAMILY:
                    oleDbCommand.CommandText = string.Format(
                        "SELECT * FROM Unit WHERE Type={0};", (int)UNIT_TYPE.SITE_ROOT
                        );
                    break;
                case QUERY_MODE.EVENT_SOUND_DEVICE_FAMILY:
                    oleDbCommand.CommandText = string.Format(
                        "SELECT * FROM Unit WHERE Type={0};", (int)UNIT_TYPE.EVENT_SOUND_DEVICE_ROOT
                        );
                    break;
            }
        }

        private void GetSelectCameraAlarmInWithCUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            oleDbCommand.CommandText = "spSelectCameraAlarmInWithCUID";

            Camera camera = qryObj as Camera;

            OleDbParameter parameterCUID = new OleDbParameter("@CameraUID", OleDbType.Integer);
            parameterCUID.Value = camera.m_nUID;
            oleDbCommand.Parameters.Add(parameterCUID);
        }

        private void GetSelectUserGroupCameraWithUGUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            oleDbCommand.CommandText = "spSelectUserGroupCameraWithUGUID";

            User user = qryObj as User;

            OleDbParameter parameterUIID = new OleDbParameter("@UserGroupUID", OleDbType.Integer);
            parameterUIID.Value = user.m_nUID;
            oleDbCommand.Parameters.Add(parameterUIID);
        }

        private void GetSelectScheduleLineListWithSUIDWeekSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            oleDbCommand.CommandText = "spSelectScheduleLineListWithSUIDWeek";

            ScheduleLine line = qryObj as ScheduleLine;

            OleDbParameter parameterSUID = new OleDbParameter("@ScheduleUID", OleDbType.Integer);
            parameterSUID.Value = line.m_nParentLID;
            oleDbCommand.Parameters.Add(parameterSUID);

            OleDbParameter parameterDayOfWeek = new OleDbParameter("@DayOfWeek", OleDbType.Integer);
            parameterDayOfWeek.Value = line.m_nDayOfWeek;
            oleDbCommand.Parameters.Add(parameterDayOfWeek);
        }

        private void GetSelectEmailReceiverWithEUIDSP(ref NIWOLEDBCommand oleDbCommand, BaseObj qryObj, QUERY_MODE mode)
        {
            oleDbCommand.CommandText = "spSelectEmailReceiverWithEUID";

            Email email = qryObj as Email;

            OleDbParameter parameterEUID = new OleDbParameter("@EmailUID", OleDbType.Integer);
            parameterEUID.Value = email.m_nUID;
            oleDbCommand.Parameters.Add(parameterEUID);
        }
    }
}
