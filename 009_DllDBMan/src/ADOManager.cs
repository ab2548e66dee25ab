/*
 * Defines a database-manager base type in which every public operation is virtual and, in this
 * class, does no work. Each of these operations returns RET_TYPE.RET_SUCCESS and leaves its
 * arguments untouched, including ref lists and ref query objects. DBName is the only state, held
 * in one private string. Two protected helpers convert between a byte array and a string form of a
 * table, and a debug-only helper formats trace messages for NVRUtil.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonLib;
using System.Diagnostics;
using CommonLib.Control;

namespace DllDBMan
{
    /// <summary>
    /// The class is not abstract and has a public parameterless constructor, so it can be created
    /// directly. Such an instance answers every call with success and never reads or writes any
    /// data.
    /// </summary>
    class ADOManager
    {
        /// <summary>
        /// Backing field for DBName; it stays null until the setter runs, and no other member here
        /// reads it.
        /// </summary>
        private string m_strDB;

        public ADOManager()
        {
        }

        /// <summary>
        /// Plain pass-through property with no validation, so null, empty or duplicate names are
        /// stored as given.
        /// </summary>
        public string DBName
        {
            get { return m_strDB;  }
            set { m_strDB = value; }
        }

        /// <summary>
        /// The base StartService and StopService do nothing, and no call order between them or with
        /// the other methods is enforced here.
        /// </summary>
        public virtual RET_TYPE StartService()
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE StopService()
        {
            return RET_TYPE.RET_SUCCESS;
        }
        
        /// <summary>
        /// The database name argument is ignored by this base version.
        /// </summary>
        public virtual RET_TYPE CreateDB(string strDBName)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE CreateDBWithFullPath(string strDBFullPath)
        {
            return RET_TYPE.RET_SUCCESS;
        }
        
        /// <summary>
        /// Base version removes nothing and still reports success.
        /// </summary>
        public virtual RET_TYPE DeleteOverflowedLogList()
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Returns void, unlike its neighbours, so a caller gets no status from it.
        /// </summary>
        public virtual void CompactDB()
        {
        }

        /// <summary>
        /// Like every Select method below, the base version never assigns the ref list. A caller
        /// that passes an empty list gets it back empty, and one that passes null gets null, in
        /// both cases with RET_SUCCESS.
        /// </summary>
        public virtual RET_TYPE SelectSystemRoot(ref List<BaseObj> aUnit, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectMasterServerList(ref List<BaseObj> aMaster, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectStorageServerList(ref List<BaseObj> aStorage, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectDeviceList(ref List<BaseObj> aDevice, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectCameraList(ref List<BaseObj> aCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The CUID-, UGUID-, EUID-, BSUID-, BRUID-, SUID- and SRBUID-suffixed selects take the
        /// same parameter shape as the list selects, and their base versions ignore the query
        /// object and mode alike.
        /// </summary>
        public virtual RET_TYPE SelectCameraAlarmInWithCUID(ref List<BaseObj> aAlarmIn, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectUserGroupCameraWithUGUID(ref List<BaseObj> aAuthCam, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectLayoutList(ref List<BaseObj> aLayout, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectSiteList(ref List<BaseObj> aSite, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectAlarmInList(ref List<BaseObj> aAlarmIn, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectAlarmOutList(ref List<BaseObj> aAlarmOut, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectVideoList(ref List<BaseObj> aVideo, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectScheduleRecordList(ref List<BaseObj> aSchedule, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectScheduleLineWithSUIDAndWeek(ref List<BaseObj> aScheduleLine, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectHolidayList(ref List<BaseObj> aHoliday, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }        

        public virtual RET_TYPE SelectEmailList(ref List<BaseObj> aEmail, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectEmailReceiverWithEUID(ref List<BaseObj> aEmailReceiver, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectEmailCCWithEUID(ref List<BaseObj> aEmailCC, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectEmailCameraWithEUID(ref List<BaseObj> aEmailCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectEmailCameraAlarmWithCUID(ref List<BaseObj> aEmailCameraAlarm, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectBackupScheduleList(ref List<BaseObj> aBackupSchedule, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectBackupScheduleCameraWithBSUID(ref List<BaseObj> aBackupScheduleCamera, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectBackupRemoteList(ref List<BaseObj> aBackupRemote, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectBackupRemoteDeviceWithBRUID(ref List<BaseObj> aBackupRemoteDevice, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }        

        public virtual RET_TYPE SelectUserList(ref List<BaseObj> aUser, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectStorageDiskWithSUIDName(ref List<BaseObj> aDisk, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectStorageDiskWithSUID(ref List<BaseObj> aDisk, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectEventSoundFileList(ref List<BaseObj> aFile, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectLogListWithType(ref List<BaseObj> aLog, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The list parameter is named aIPFilter here and in the next method, but it is handled the
        /// same way as in the other selects.
        /// </summary>
        public virtual RET_TYPE SelectWindowsLogonFromWindowsLogon(ref List<BaseObj> aIPFilter, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }        

        public virtual RET_TYPE SelectWindowsLogonInstallFromWindowsLogon(ref List<BaseObj> aIPFilter, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectScheduleRemoteBackupList(ref List<BaseObj> aScheduleRemoteBackup, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE SelectScheduleLineWithSRBUIDAndWeek(ref List<BaseObj> aScheduleRemoteBackupLine, BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }


        public virtual RET_TYPE Initialize()
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Although qryObj is passed by ref, the base version does not replace it, so the caller's
        /// reference is unchanged afterward.
        /// </summary>
        public virtual RET_TYPE InsertUnit(ref BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE InsertLog(ref BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// The object is passed by value here, unlike in InsertUnit, so an override could change
        /// its contents but could not swap the caller's reference.
        /// </summary>
        public virtual RET_TYPE UpdateUnit(BaseObj qryObj, QUERY_MODE mode)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Both sync methods take no arguments and do nothing in this base class.
        /// </summary>
        public virtual RET_TYPE SyncWindowsLogonFromWindowsLogonTable()
        {
            return RET_TYPE.RET_SUCCESS;
        }
        public virtual RET_TYPE SyncWindowsLogonFromStorageServerTable()
        {
            return RET_TYPE.RET_SUCCESS;
        }


        /// <summary>
        /// Base version deletes nothing despite the name and reports success.
        /// </summary>
        public virtual RET_TYPE DeleteAll()
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Every Delete method from here on takes its criteria as a single BaseObj by value, and
        /// each base version ignores it.
        /// </summary>
        public virtual RET_TYPE DeleteUnitWithUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteUnitWithStatus(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteUnitWithType(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteStorageDiskWithSUIDName(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteCameraAlarmInWithCUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteUserGroupCameraWithUGUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteScheduleLineWithSUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteEmailReceiverCCCameraWithEUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteBackupScheduleCameraWithBSUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteBackupRemoteDeviceWithBRUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }        

        public virtual RET_TYPE DeleteLogWithDuration(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteLogSearch(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        public virtual RET_TYPE DeleteScheduleRemoteBackupLineWithSRBUID(BaseObj qryObj)
        {
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Walks the first 336 bytes in order and appends each one as uppercase hex with no
        /// padding, so the string length depends on the values. For example, bytes 1, 10 and 200
        /// give "1", "A" and "C8", which concatenate to "1AC8".
        /// </summary>
        protected RET_TYPE ConvertbyteTTableTostrTTable(ref string strTTable, byte[] byteTTable)
        {
            // With a null array the ref string keeps whatever the caller passed in, and the method
            // still reports success.
            if (byteTTable != null)
            {
                StringBuilder sb = new StringBuilder();

                // The array must hold at least 336 elements, or the index throws
                // IndexOutOfRangeException before strTTable is assigned.
                for (int i = 0; i < 336; i++)
                {
                    string strHex = string.Format("{0:X}", byteTTable[i]);
                    sb.Append(strHex);
                }

                strTTable = sb.ToString();
            }
            return RET_TYPE.RET_SUCCESS;
        }

        /// <summary>
        /// Reads the first 336 characters one at a time and stores each one as the byte parsed from
        /// that single character. The string must have at least 336 characters, and byteTTable must
        /// already be allocated with that many entries, because it is filled in place rather than
        /// created.
        /// </summary>
        protected RET_TYPE ConvertstrTTableTobyteTTable(ref byte[] byteTTable, string strTTable)
        {
            // A null string leaves the array untouched and still returns success.
            if (strTTable != null)
            {
                for (int i = 0; i < 336; i++)
                {
                    // byte.Parse reads the character as a decimal number, so "7" stores 7, while a
                    // letter such as "A" throws FormatException. A failure partway through leaves
                    // the earlier entries already overwritten.
                    byteTTable[i] = byte.Parse(strTTable.Substring(i, 1));
                }
            }
            return RET_TYPE.RET_SUCCESS;
        }
        
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed in builds without
        /// DEBUG, and their argument expressions are not evaluated there either.
        /// </summary>
        [Conditional("DEBUG")]
        protected void OutputDebugString(int level, string strMethod, string strMsg)
        {
            // Wraps the method name in brackets before the message and adds a newline, so a call
            // with "Init" and "ok" sends "[Init] ok" followed by a line break, passing this
            // instance along as the source.
            NVRUtil.OutputDebugString(level, this, string.Format("[{0}] {1}\n", strMethod, strMsg));
        }
    }
}
