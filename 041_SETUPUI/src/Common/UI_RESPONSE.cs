/*
 * Result and notification codes reported to the setup UI: connection and login outcomes, object
 * create, change and delete results, OK and failure pairs for each setup area, progress states for
 * config import, export and firmware upgrade, and wait start and end signals. No values are
 * assigned, so None is 0 and each later member is one more, up to WaitEnd_Event at 104. Inserting
 * or reordering members renumbers every later one, which matters wherever these codes are stored
 * or compared as integers.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using CommonClassLibrary.ClassData;
using CommonClassLibrary.ModulesData;

using DataManager.GlobalData;

namespace SETUP_UI.Common
{
    public enum UI_RESPONSE
    {
        /// <summary>
        /// None is 0, so default(UI_RESPONSE) and any unset field read as None.
        /// </summary>
        None,

        Connect_OK,

        Connect_Failed,

        Authenticate_OK,

        /// <summary>
        /// Five login failure reasons follow Authenticate_OK (3), taking values 4 through 8.
        /// </summary>
        Authenticate_Failed_PasswordInvalid,

        Authenticate_Failed_NotConnected,

        Authenticate_Failed_UserNotFound,

        Authenticate_Failed_UserFull,

        Authenticate_Failed_NoUserPermissions,

        MediaInfo_OK,

        ResponseObjectList_OK,

        MEDIAOPEN_OK,

        MEDIACLOSE_OK,

        CreateObject_OK,

        CreateObject_Failed,

        ChangeObject_OK,

        ChangeObject_Failed,

        ChangeDiskInfo_OK,

        ChangeDiskInfo_Failed,

        BackupCalculateInfo_OK,

        DeviceRegisterAdd_OK,

        DeviceInfoChange_OK,

        DeviceInfoDelete_OK,

        HardwareCameraChange_OK,

        AutoScan_OK,

        DeleteObject_OK,

        DeleteObject_Failed,

        DiskInfoList_OK,

        RecCameraInfo_OK,

        /// <summary>
        /// NVR, camera, device, user and group changes each have adjacent OK, Fail and Event codes;
        /// NvrChange_OK is 29, NvrChange_Fail 30, NvrChange_Event 31.
        /// </summary>
        NvrChange_OK,

        NvrChange_Fail,

        NvrChange_Event,

        CameraChange_OK,

        CameraChange_Fail,

        CameraChange_Event,

        DeviceCreate_OK,

        DeviceCtreate_Fail,

        DeviceChange_OK,

        DeviceChange_Fail,

        DeviceChange_Event,

        UserInfoChange_OK,

        UserInfoChange_Fail,

        UserInfoChange_Event,

        UserGroupInfoChange_OK,

        UserGroupInfoChange_Fail,

        UserGroupInfoChange_Event,

        ScheduleCreate_OK,

        ScheduleChange_OK,

        ScheduleDelete_OK,

        RecordInfoChange_OK,

        LogSearch_OK,

        EmailCreate_OK,

        EmailDelete_OK,

        EmailChange_OK,

        EmailCameraChange_OK,

        EmailCameraAlarmChange_OK,

        EmailCcChange_OK,

        EmailRecieverChange_OK,

        EmailTest_OK,

        EmailTest_Failed,

        VideoInfoChange_OK,

        NtpClient_OK,

        NtpServer_OK,

        HolidayCreate_OK,

        HolidayCreate_Failed,

        HolidayChange_OK,

        HolidayChange_Failed,

        HolidayDelete_OK,

        HolidayDelete_Failed,

        NetworkInfo_OK,

        DDNSInfo_OK,

        DDNSInfo_Failed,

        DDNStest_OK,

        DDNStest_failed,

        DISKFull,

        DISK_NO_MORE_SPACE,

        MINDISKSPACEINSUFFICIENT,

        SystemLog_OK,

        EventSoundInfo_OK,

        EventSoundFile_OK,

        SetupAuthenticate_OK,

        SetupAuthenticate_Fail,

        SetupAuthenticate_Event,

        //Config import/export
        ConfigExport_OK,

        ConfigExport_Progress,

        ConfigExport_Fail,

        ConfigImport_OK,

        ConfigImport_Progress,

        ConfigImport_Fail,

        // Firmware Upgrade
        FirmwareUpgrade_OK,

        /// <summary>
        /// RecordDiskChangeEvent sits between the firmware codes, so they take 89, 90 and 92, not a
        /// contiguous run.
        /// </summary>
        FirmwareUpgrade_InProgress,

        RecordDiskChangeEvent,

        FirmwareUpgrade_Failed,

        MasterServerReconnectStart,

        MasterServerReconnectEnd,

        /// <summary>
        /// The duplicate-name codes, 95 and 96, are separate from CreateObject_Failed (14) and
        /// ChangeObject_Failed (16), so a check for failure must test both kinds.
        /// </summary>
        CreateObject_DuplicateNamesNotAllowed,

        ChangeObject_DuplicateNamesNotAllowed,

        BackupSheduleCommon_OK,

        BackupSheduleCommon_Failed,

        BackupSheduleCommon_Event,

        Preset_OK,

        RecExpHourInfo_OK,

        RecExpHourInfo_Failed,

        /// <summary>
        /// WaitStart_Event (103) and WaitEnd_Event (104) are last; adding new members after
        /// WaitEnd_Event keeps every earlier value unchanged.
        /// </summary>
        WaitStart_Event,

        WaitEnd_Event
    }
}
