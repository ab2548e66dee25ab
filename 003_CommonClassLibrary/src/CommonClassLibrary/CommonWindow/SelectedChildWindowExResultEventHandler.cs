/*
 * Declares the handler signature for a popup's result event and two large status enums.
 * UI_DESCRIPTION_EX lists reasons an operation can fail or be refused, and UI_RESPONSE_EX lists
 * per-operation outcomes, mostly as _OK, _Failed and _Event variants. WindowManager attaches
 * handlers of this delegate type to CommonWindowEx.SelectedChildWindowResult before it shows a
 * popup.
 */
using Microsoft.Windows.Controls;

namespace CommonClassLibrary.CommonWindow
{
    /// <summary>
    /// Handler type for CommonWindowEx.SelectedChildWindowResult; the WindowManager overloads that
    /// take one subscribe it only when it is non-null and only when a popup is actually opened.
    /// </summary>
    public delegate void SelectedChildWindowExResultEventHandler(object sender, SelectedChildWindowExResultEventArg e);

    /// <summary>
    /// No member has an explicit value, so Default is 0 and each later member is one more than the
    /// previous one. Inserting or reordering members renumbers every member after that point, which
    /// changes the meaning of any stored or transmitted number.
    /// </summary>
    public enum UI_DESCRIPTION_EX
    {
        Default,
        ConnectionNotEstablished,
        ConnectionForciblyClosed,
        UserNotFound,
        PasswordInvalid,
        UserCountExceeded,
        UserAlreadyConnected,
        NoUserPermissions,
        AddressNotIncluded,
        VersionMismatch,
        InvalidLicense,
        FailedToSend,
        FailedToReceive,
        ObjectNotExist,
        NotConnected,
        NetworkError,
        ParameterInvalid,
        DeviceModelMismatch,
        MacMismatch,
        DuplicateAddressesNotAllowed,
        DuplicateNamesNotAllowed,
        DuplicateItemEncountered,
        DBError,
        DDNSConnectionRefused,
        UnauthorizedUserAccount,
        BannedUserAccount,
        WindowsLogonFailed,
        DeviceFull,
        UserGroupFull,
        UserFull,
        MediaFull,
        NoAllocatedDisks,
        RecordingTimeTooShort,
        NotEnoughDiskSpace,
        UseSystemRestart,
        InvalidFile,
        RequestDenied,
        SocketFull,
        ServiceUnavailable,
        MinDiskSpaceInsufficient,
        DiskNoMoreFreeSpace,
        InvalidPacket,
        ServiceStart,
        ServiceStop,
        NTPAddressError
    }

    /// <summary>
    /// Numbered implicitly from None = 0 in declaration order; the blank-line groupings are only
    /// visual and add no gaps, so CreateObject_OK, for example, directly follows MEDIACLOSE_OK in
    /// value.
    /// </summary>
    public enum UI_RESPONSE_EX
    {
        None,
        Connect_OK,
        Connect_Failed,

        Authenticate_OK,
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

        /// <summary>
        /// These three disk states carry no _OK or _Failed suffix and sit between the DDNS and
        /// system-log groups in numbering.
        /// </summary>
        DISKFull,
        DISK_NO_MORE_SPACE,
        MINDISKSPACEINSUFFICIENT,

        SystemLog_OK,
        
        EventSoundInfo_OK,
        EventSoundFile_OK,

        SetupAuthenticate_OK,
        SetupAuthenticate_Fail,
        SetupAuthenticate_Event,

        ConfigExport_OK,
        ConfigExport_Progress, 
        ConfigExport_Fail,

        ConfigImport_OK,
        ConfigImport_Progress,
        ConfigImport_Fail,
        
        /// <summary>
        /// RecordDiskChangeEvent lies between FirmwareUpgrade_InProgress and
        /// FirmwareUpgrade_Failed, so a numeric range check from FirmwareUpgrade_OK to
        /// FirmwareUpgrade_Failed would also match it.
        /// </summary>
        FirmwareUpgrade_OK,
        FirmwareUpgrade_InProgress,
        RecordDiskChangeEvent,
        FirmwareUpgrade_Failed,
        
        MasterServerReconnectStart,
        MasterServerReconnectEnd,
        
        /// <summary>
        /// These duplicate-name outcomes are numbered after the reconnect pair, not next to
        /// CreateObject_OK and ChangeObject_OK, so grouping by value does not follow grouping by
        /// operation.
        /// </summary>
        CreateObject_DuplicateNamesNotAllowed,
        ChangeObject_DuplicateNamesNotAllowed, 

        BackupSheduleCommon_OK,
        BackupSheduleCommon_Failed,
        BackupSheduleCommon_Event,
        /// <summary>
        /// The trailing comma is legal C#; members added after Preset_OK take the next values
        /// without renumbering any existing member.
        /// </summary>
        Preset_OK,
    }


}
