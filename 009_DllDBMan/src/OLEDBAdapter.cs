/*
 * Loads configuration records from stored procedures over OLE DB and turns each result row into a
 * domain object appended to the caller's list. Each select override follows one path: open the
 * shared m_OleDbConnection with ConnectDB, build a stored-procedure command, set its text directly
 * or through a GetSelect...SP helper that receives qryObj and mode, read every row by column
 * position, close the reader and return a RET_TYPE status. The finally block disposes the command
 * and calls DisconnectDB, so the connection is opened and closed within each call. The returned
 * status, not the list, tells whether the query finished.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Management;

using CommonLib;
using CommonLib.Control;
using CommonLib.Units;


namespace DllDBMan
{
    internal partial class OLEDBAdapter : ADOManager
    {
        #region SELECT FUNCTIONS

        /// <summary>
        /// Fills aAuthCam with one Unit per row of the procedure chosen by
        /// GetSelectUserGroupCameraWithUGUIDSP, which sets the command text and any parameters from
        /// qryObj and mode. Only column 0 is read, into m_nUID, and every other Unit field keeps
        /// whatever the Unit constructor gives it. Rows are appended, so entries already in
        /// aAuthCam stay in front of the new ones.
        /// </summary>
        public override RET_TYPE SelectUserGroupCameraWithUGUID(ref List<BaseObj> aAuthCam, BaseObj qryObj, QUERY_MODE mode)
        {
            // Starts as RET_FAIL so that a failed ConnectDB returns this value with aAuthCam
            // untouched; RET_QUERY_FAIL is used only once the connection is open.
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                // The command is created only after ConnectDB succeeds, so nothing needs disposing
                // on the connect-failure path.
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    // The helper is what gives cmd its procedure name and parameters, so it has to
                    // run before ExecuteReader.
                    GetSelectUserGroupCameraWithUGUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // nPos restarts at 0 for each row; every Get call uses the current value
                        // and then advances it, so the order of the assignments below is the
                        // column order the procedure must return.
                        int nPos = 0;

                        Unit obj = new Unit();

                        // GetInt32 then a cast to uint: in the default unchecked context a stored
                        // -1 becomes 4294967295, and a NULL in the column makes GetInt32 throw,
                        // which ends the loop and sends control to the catch.
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);

                        aAuthCam.Add(obj);
                    }

                    // Reaching this line means every row was read without an exception.
                    reader.Close();

                    // Success is set after the loop, so an empty result set still returns
                    // RET_SUCCESS with nothing appended.
                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    // Only the exception message is logged, tagged with the method name; rows
                    // appended before the failure remain in aAuthCam even though RET_QUERY_FAIL is
                    // returned.
                    OutputDebugString(ADOLAYER.DAL, "SelectUserGroupCameraWithUGUID", e.Message);
                    nRet = RET_TYPE.RET_QUERY_FAIL;
                }
                finally
                {
                    // Runs on both success and failure once the connection is open; the command is
                    // disposed first and the connection closed after it, the same order every
                    // method here uses.
                    cmd.Dispose();

                    DisconnectDB(m_OleDbConnection);
                }
            }

            return nRet;
        }

        /// <summary>
        /// Reads alarm inputs through spSelectAlarmInList; only the procedure name is set on the
        /// command, with no parameters added in this method.
        /// </summary>
        public override RET_TYPE SelectAlarmInList(ref List<BaseObj> aAlarmIn, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectAlarmInList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        AlarmIn obj = new AlarmIn();

                        // Columns 0 to 8 are the fields shared by most unit types in this file:
                        // UID, type, the two depths, the two parent ids, name, status and
                        // description, in that order.
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        // Casting an int to UNIT_TYPE accepts any value, including numbers with no
                        // named member, so unknown types are not rejected here.
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        // GetString does not accept a database NULL, so a NULL name or description
                        // throws and the method returns RET_QUERY_FAIL.
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        // Column 9 holds the OID as text; NVRUtil.ConvertstrOIDTbyteOID writes the
                        // converted value into obj.m_byteOID through ref.
                        string strOID = reader.GetString(nPos++);
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, strOID);

                        // Columns 10 and 11 finish the row, so the procedure must return at least
                        // 12 columns; extra columns after index 11 are ignored, while fewer make
                        // the read throw into the catch.
                        obj.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nPos++);
                        obj.m_nPreset = reader.GetInt32(nPos++);
                        aAlarmIn.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectAlarmInList", e.Message);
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
        /// Reads alarm outputs through spSelectAlarmOutList, using the same first eleven columns as
        /// the alarm input list (indices 0 to 10) followed by three output-specific integers.
        /// </summary>
        public override RET_TYPE SelectAlarmOutList(ref List<BaseObj> aAlarmOut, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectAlarmOutList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        AlarmOut obj = new AlarmOut();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        string strOID = reader.GetString(nPos++);
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, strOID);

                        obj.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nPos++);
                        // Indices 11, 12 and 13 are event status, activation and activation index,
                        // giving 14 columns in all; m_bActivated receives the raw int exactly as
                        // stored.
                        obj.m_nEventStatus = reader.GetInt32(nPos++);
                        obj.m_bActivated = reader.GetInt32(nPos++);
                        obj.m_nActivationIndex = reader.GetInt32(nPos++);
                        aAlarmOut.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectAlarmOutList", e.Message);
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
        /// Reads video units through spSelectVideoList; each row has the common columns 0 to 10
        /// followed by three capability values and a profile token.
        /// </summary>
        public override RET_TYPE SelectVideoList(ref List<BaseObj> aVideo, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectVideoList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Video obj = new Video();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        string strOID = reader.GetString(nPos++);
                        NVRUtil.ConvertstrOIDTbyteOID(ref obj.m_byteOID, strOID);

                        obj.m_nUnitCap = (UNIT_CAP)reader.GetInt32(nPos++);
                        // Capability columns 11, 12 and 13 are copied as plain ints without
                        // mapping to enums.
                        obj.m_nResolutionCap = reader.GetInt32(nPos++);
                        obj.m_nFrameRateCap = reader.GetInt32(nPos++);
                        obj.m_nQualityCap = reader.GetInt32(nPos++);
                        // Column 14 is written into the nested m_VideoGetInfo object, so this line
                        // depends on the Video constructor having created it; a row therefore
                        // needs 15 columns.
                        obj.m_VideoGetInfo.m_strProfileToken = reader.GetString(nPos++);

                        aVideo.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectVideoList", e.Message);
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
        /// Reads schedule records through spSelectScheduleRecordList; only the nine common columns
        /// (0 to 8) are read, and no per-day lines are loaded here, since ScheduleLine rows come
        /// from SelectScheduleLineWithSUIDAndWeek.
        /// </summary>
        public override RET_TYPE SelectScheduleRecordList(ref List<BaseObj> aSchedule, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectScheduleRecordList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        ScheduleRecord obj = new ScheduleRecord();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        aSchedule.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectScheduleRecordList", e.Message);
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
        /// Reads schedule lines for the schedule and week chosen by
        /// GetSelectScheduleLineListWithSUIDWeekSP from qryObj and mode. No UID column is read:
        /// each ScheduleLine takes its parent id, day of week, start and end hour and minute, and
        /// schedule type from columns 0 to 6.
        /// </summary>
        public override RET_TYPE SelectScheduleLineWithSUIDAndWeek(ref List<BaseObj> aScheduleLine, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectScheduleLineListWithSUIDWeekSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        ScheduleLine obj = new ScheduleLine();

                        // Column 0 fills the parent id rather than a UID, so each line is tied to
                        // its schedule only through m_nParentLID.
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_nDayOfWeek = reader.GetInt32(nPos++);
                        // Hours and minutes are separate ints with no range check; for example 8,
                        // 30, 17 and 0 in columns 2 to 5 give a line from 8:30 to 17:00.
                        obj.m_nStartHour = reader.GetInt32(nPos++);
                        obj.m_nStartMin = reader.GetInt32(nPos++);
                        obj.m_nEndHour = reader.GetInt32(nPos++);
                        obj.m_nEndMin = reader.GetInt32(nPos++);
                        // The int becomes SCHEDULE_TYPE without validation, like the other enum
                        // casts here.
                        obj.m_ScheduleType = (SCHEDULE_TYPE)reader.GetInt32(nPos++);

                        aScheduleLine.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectScheduleLineWithSUIDAndWeek", e.Message);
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
        /// Reads holidays through spSelectHolidayList: the common columns 0 to 8 followed by seven
        /// date and cycle columns, 16 in all.
        /// </summary>
        public override RET_TYPE SelectHolidayList(ref List<BaseObj> aHoliday, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectHolidayList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Holiday obj = new Holiday();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        // GetLocalDateTime receives the index before nPos advances, so column 9 is
                        // read into m_tDate through ref; the conversion rules live in that helper.
                        GetLocalDateTime(ref obj.m_tDate, nPos++, reader);
                        // Cycle and range values alternate with dates: 10 cycle type, 11 cycle
                        // count, 12 range start, 13 range type, 14 range count, 15 range end.
                        obj.m_nCycleType = (HOLIDAY_CYCLE_TYPE)reader.GetInt32(nPos++);
                        obj.m_nCycleCount = reader.GetInt32(nPos++);
                        GetLocalDateTime(ref obj.m_tRangeStart, nPos++, reader);
                        obj.m_nRangeType = (HOLIDAY_RANGE_TYPE)reader.GetInt32(nPos++);
                        obj.m_nRangeCount = reader.GetInt32(nPos++);
                        GetLocalDateTime(ref obj.m_tRangeEnd, nPos++, reader);

                        aHoliday.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectHolidayList", e.Message);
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
        /// Reads e-mail settings through spSelectEmailList: common columns 0 to 8, then subject,
        /// sender name, address and server at 9 to 12, the authentication flag at 13, sender ID and
        /// password at 14 and 15, SMTP port at 16 and the SSL flag at 17.
        /// </summary>
        public override RET_TYPE SelectEmailList(ref List<BaseObj> aEmail, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectEmailList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Email obj = new Email();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        obj.m_strSubject = reader.GetString(nPos++);
                        obj.m_strSenderName = reader.GetString(nPos++);
                        obj.m_strSenderAddr = reader.GetString(nPos++);
                        obj.m_strSenderServer = reader.GetString(nPos++);
                        // m_nUseAuthentication receives the raw int, and so does m_bUseSSL below,
                        // so both flags hold whatever value the procedure returns.
                        obj.m_nUseAuthentication = reader.GetInt32(nPos++);
                        obj.m_strSenderID = reader.GetString(nPos++);
                        obj.m_strSenderPwd = reader.GetString(nPos++);
                        // The port is copied as an int with no range check.
                        obj.m_nSMTPPort = reader.GetInt32(nPos++);
                        obj.m_bUseSSL = reader.GetInt32(nPos++);

                        aEmail.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    // The log tag is spelled SelectEMailList, so failures of this method appear
                    // under that name rather than under the method's own spelling.
                    OutputDebugString(ADOLAYER.DAL, "SelectEMailList", e.Message);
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
        /// Loads the receiver addresses of one e-mail entry; GetSelectEmailReceiverWithEUIDSP sets
        /// the procedure and its parameters from qryObj and mode, and each row gives a UID at
        /// column 0 and an address at column 1.
        /// </summary>
        public override RET_TYPE SelectEmailReceiverWithEUID(ref List<BaseObj> aEmailReceiver, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectEmailReceiverWithEUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        EmailReceiver obj = new EmailReceiver();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_strAddress = reader.GetString(nPos++);

                        aEmailReceiver.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectEmailReceiverWithEUID", e.Message);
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
        /// Same two-column shape as the receiver query, but the rows become EmailCC objects and the
        /// procedure comes from GetSelectEmailCCWithEUIDSP.
        /// </summary>
        public override RET_TYPE SelectEmailCCWithEUID(ref List<BaseObj> aEmailCC, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectEmailCCWithEUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        EmailCC obj = new EmailCC();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_strAddress = reader.GetString(nPos++);

                        aEmailCC.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectEmailCCWithEUID", e.Message);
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
        /// Loads the cameras linked to an e-mail entry as Camera objects, three columns per row,
        /// with the procedure set by GetSelectEmailCameraWithEUIDSP.
        /// </summary>
        public override RET_TYPE SelectEmailCameraWithEUID(ref List<BaseObj> aEmailCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectEmailCameraWithEUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Camera obj = new Camera();

                        // Here the parent id comes first at column 0 and the UID second at column
                        // 1, the reverse of the other readers, so the procedure's column order
                        // must match this.
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        // Column 2 becomes the camera event type for the e-mail link; the enum is
                        // named by its full namespace path.
                        obj.m_EmailEventType = (CommonLib.Control.CAMERA_EVENT_TYPE)reader.GetInt32(nPos++);

                        aEmailCamera.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectEmailCameraWithEUID", e.Message);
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
        /// Loads alarm input UIDs for a camera from column 0 only, with the procedure set by
        /// GetSelectEmailCameraAlarmWithCUIDSP; the AlarmIn objects otherwise keep their
        /// constructor values.
        /// </summary>
        public override RET_TYPE SelectEmailCameraAlarmWithCUID(ref List<BaseObj> aEmailCameraAlarm, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectEmailCameraAlarmWithCUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        AlarmIn obj = new AlarmIn();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);

                        aEmailCameraAlarm.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectEmailCameraAlarmWithCUID", e.Message);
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

          #region Schedule Backup

        /// <summary>
        /// Reads backup schedules through spSelectBackupScheduleList, 22 columns per row: common
        /// columns 0 to 8, cycle and timing at 9 to 15, then server, credential, path and progress
        /// values at 16 to 21.
        /// </summary>
        public override RET_TYPE SelectBackupScheduleList(ref List<BaseObj> aBackupSchedule, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    cmd.CommandText = "spSelectBackupScheduleList";

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        BackupSchedule obj = new BackupSchedule();

                        obj.m_nUID = (uint)reader.GetInt32(nPos++);
                        obj.m_nType = (UNIT_TYPE)reader.GetInt32(nPos++);
                        obj.m_nDepthP = reader.GetInt32(nPos++);
                        obj.m_nDepthL = reader.GetInt32(nPos++);
                        obj.m_nParentPID = (uint)reader.GetInt32(nPos++);
                        obj.m_nParentLID = (uint)reader.GetInt32(nPos++);
                        obj.m_strName = reader.GetString(nPos++);
                        obj.m_nStatus = reader.GetInt32(nPos++);
                        obj.m_strDescription = reader.GetString(nPos++);

                        obj.m_nCycleType = (BACKUP_SCHEDULE_CYCLE_TYPE)reader.GetInt32(nPos++);
                        // Day-of-week values are cast to DAY_WEEK_TYPE without validation; each
                        // day column is followed by its time column (10 and 11, 12 and 13, 14 and
                        // 15).
                        obj.m_nBackupDayOfWeek = (DAY_WEEK_TYPE)reader.GetInt32(nPos++);
                        // Times here go through GetUTCDateTime, while the holiday dates use
                        // GetLocalDateTime, so the two tables are read under different time
                        // conversions.
                        GetUTCDateTime(ref obj.m_tBackupTime, nPos++, reader);
                        obj.m_nRangeStartDayOfWeek = (DAY_WEEK_TYPE)reader.GetInt32(nPos++);
                        GetUTCDateTime(ref obj.m_tRangeStartTime, nPos++, reader);
                        obj.m_nRangeEndDayOfWeek = (DAY_WEEK_TYPE)reader.GetInt32(nPos++);
                        GetUTCDateTime(ref obj.m_tRangeEndTime, nPos++, reader);
                        obj.m_nServerType = (BACKUP_SCHEDULE_SERVER_TYPE)reader.GetInt32(nPos++);
                        // The NAS ID and password at columns 17 and 18 are read as plain strings
                        // into the object.
                        obj.m_strNASID = reader.GetString(nPos++);
                        obj.m_strNASPassword = reader.GetString(nPos++);
                        obj.m_strPath = reader.GetString(nPos++);
                        // Path at 19 and drive path at 20 are separate fields; a NULL in either
                        // throws like any other string column.
                        obj.m_strDrivePath = reader.GetString(nPos++);
                        // Column 21 is the last one read, so at least 22 columns are required per
                        // row.
                        obj.m_nProgressType = (BACKUP_SCHEDULE_PROGRESS_TYPE)reader.GetInt32(nPos++);

                        aBackupSchedule.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectBackupScheduleList", e.Message);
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
        /// Loads the camera UIDs of one backup schedule from column 0 into Camera objects, with the
        /// procedure and parameters set by GetSelectBackupScheduleCameraWithBSUIDSP.
        /// </summary>
        public override RET_TYPE SelectBackupScheduleCameraWithBSUID(ref List<BaseObj> aBackupScheduleCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            RET_TYPE nRet = RET_TYPE.RET_FAIL;

            if (ConnectDB(m_OleDbConnection) == RET_TYPE.RET_SUCCESS)
            {
                NIWOLEDBCommand cmd = new NIWOLEDBCommand(m_OleDbConnection, CommandType.StoredProcedure);

                try
                {
                    GetSelectBackupScheduleCameraWithBSUIDSP(ref cmd, qryObj, mode);

                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int nPos = 0;

                        Camera obj = new Camera();
                        obj.m_nUID = (uint)reader.GetInt32(nPos++);

                        aBackupScheduleCamera.Add(obj);
                    }

                    reader.Close();

                    nRet = RET_TYPE.RET_SUCCESS;
                }
                catch (Exception e)
                {
                    OutputDebugString(ADOLAYER.DAL, "SelectBackupScheduleCameraWithBSUID", e.Message);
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

        #endregion

        #endregion
    }
}
