/*
 * Defines two enums of numeric codes: Description gives the kind of success or failure of an
 * operation, and EventCode gives the kind of event. Neither enum assigns values beyond Default =
 * 0, so each later member takes the previous value plus one, and blank lines between members do
 * not change the numbering.
 */
using System;

namespace DataMan.Enumerations
{
    /// <summary>
    /// 작업 성공/실패 유형
    /// </summary>
    public enum Description
    {
        /// <summary>
        /// Members count up from here, so ConnectionNotEstablished is 1, ParameterInvalid is 16 and
        /// InvalidPacket is 41; inserting or removing a member shifts every value after it, while
        /// appending at the end keeps existing values.
        /// </summary>
        Default = 0,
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

        /// <summary>
        /// Numbering continues without a gap after InvalidPacket, so ServiceStart is 42 and
        /// NotSupportOnvifModel at the end is 60.
        /// </summary>
        ServiceStart,
        ServiceStop,
        DdnsIDNotFound,
        NTPAddressError,

        InvalidDrivePath,

        CameraAuthority,

        IPOLISDDNSIDNotFound,

        InvalidUSBHDDPath,

        InvalidNetworkDrivePath,
        GracefulShutdown,
        Exception,

        NotSupportModel,

        BandwidthLimitFull,
        MacConflicted,

        DiskRemoved,

        VersionIncompatible,
        VideoLoss,

        LoginTimeMismatch,

        NotSupportOnvifModel,
    }

    /// <summary>
    /// 이벤트코드
    /// </summary>
    public enum EventCode
    {
        /// <summary>
        /// Counting from 0 gives RecordDiskChangeEvent 23 and StorageServerReconnectSuccess 32;
        /// EventCode.InvalidLicense is 18, while Description.InvalidLicense is 10, so values of the
        /// two enums cannot be mixed.
        /// </summary>
        Default = 0,
        StorageServerAutoScan,
        DeviceAutoScan,
        DeviceIpInstall,
        ObjectEvent,
        DeviceEvent,
        MediaEvent,
        MediaInfoChangeEvent,
        VideoInfoChangeEvent,
        DiskFull,
        DiskFailure,
        InsufficientDiskSpace,
        SystemLogEvent,
        ConnectionCloseEvent,
        MasterServerReconnectStart,
        MasterServerReconnectEnd,
        StorageServerReconnectStart,
        StorageServerReconnectEnd,
        InvalidLicense,
        MaxPreRecChangeEvent,
        IV_RULE_INFO,
        MasterServerAutoScan,
        DeviceAreaZoomEvent,
        RecordDiskChangeEvent,

        DeviceDisconnect,

        NTPStatusEvent,
        SetupAuthEvent,
        DiskRemoveEvent,

        // Used by 006/007 and 002 CGIServer.
        DefaultSessionClose,
        MasterServerReconnectFailed,
        MasterServerReconnectSuccess,
        MediaReadyEvent,
        StorageServerReconnectSuccess,
    }
}
