-- Schema and saved queries of the master ("NIW_DB") and storage ("NIW_SS_DB") database, run on a new database file
-- by DllDBMan's OLEDBAdapter.CreateDB through the Jet stand-in (stubs/jet). Written from the callers: each saved
-- query declares its parameters in the order the callers add them (Jet binds by position), and each select returns
-- its columns in the order the readers take them. Statements end with ';' at the end of a line.
-- Unit.Type values are UNIT_TYPE numbers (CommonLib): 15 MASTER_SERVER, 16 STORAGE_SERVER (STORAGE), 13 MACRO,
-- 14 MACRO_ROOT, 19 SYSTEM_ROOT (PUBLIC_ROOT), 20 SCHEDULE_ROOT, 21 USER_ROOT (USER_GROUP_ROOT).

-- ---------------------------------------------------------------- tables
CREATE TABLE [Unit] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [Type] INTEGER DEFAULT 0,
    [DepthP] INTEGER DEFAULT 0,
    [DepthL] INTEGER DEFAULT 0,
    [ParentPID] INTEGER DEFAULT 0,
    [ParentLID] INTEGER DEFAULT 0,
    [Name] VARCHAR(64) DEFAULT '',
    [Status] INTEGER DEFAULT 0,
    [Description] VARCHAR(50) DEFAULT ''
);
CREATE TABLE [User] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [Type] INTEGER DEFAULT 0,
    [Password] VARCHAR(32) DEFAULT '',
    [Phone] VARCHAR(32) DEFAULT '',
    [Email] VARCHAR(64) DEFAULT '',
    [FuncPermission] INTEGER DEFAULT 0
);
CREATE TABLE [MasterServer] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [MacAddress] VARCHAR(17) DEFAULT '',
    [NICName] VARCHAR(255) DEFAULT '',
    [RemotePort] INTEGER DEFAULT 0,
    [PeerAddress] VARCHAR(128) DEFAULT '',
    [ControlPort] INTEGER DEFAULT 0,
    [IPAddress1] VARCHAR(15) DEFAULT ''
);
CREATE TABLE [StorageServer] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [MacAddress1] VARCHAR(17) DEFAULT '',
    [MacAddress2] VARCHAR(17) DEFAULT '',
    [RemotePort] INTEGER DEFAULT 0,
    [Bandwidth1] INTEGER DEFAULT 0,
    [Bandwidth2] INTEGER DEFAULT 0,
    [ProtocolType] INTEGER DEFAULT 0,
    [PeerAddress01] VARCHAR(128) DEFAULT '',
    [PeerAddress02] VARCHAR(128) DEFAULT '',
    [PeerAddress03] VARCHAR(128) DEFAULT '',
    [PeerAddress04] VARCHAR(128) DEFAULT '',
    [PeerAddress05] VARCHAR(128) DEFAULT '',
    [ControlPort] INTEGER DEFAULT 0,
    [MediaPort] INTEGER DEFAULT 0,
    [UserID] VARCHAR(64) DEFAULT '',
    [Password] VARCHAR(32) DEFAULT '',
    [MasterMAC] VARCHAR(17) DEFAULT '',
    [ServerMode] INTEGER DEFAULT 0,
    [Version] VARCHAR(32) DEFAULT '',
    [RecFileSize] INTEGER DEFAULT 0,
    [UseAutoRemoveFile] INTEGER DEFAULT 0,
    [AutoRemoveDay] INTEGER DEFAULT 0,
    [UseOverwrite] INTEGER DEFAULT 0,
    [MinFreeSpace] INTEGER DEFAULT 0,
    [NicUseCount] INTEGER DEFAULT 0,
    [NIC1] VARCHAR(255) DEFAULT '',
    [NetCfgIPAddress1] VARCHAR(15) DEFAULT '',
    [NIC2] VARCHAR(255) DEFAULT '',
    [NetCfgIPAddress2] VARCHAR(15) DEFAULT '',
    [MaxUserCount] INTEGER DEFAULT 0,
    [MulticastAddr] VARCHAR(15) DEFAULT '',
    [MulticastPort] INTEGER DEFAULT 0,
    [MulticastTTL] INTEGER DEFAULT 0,
    [UseDDNS] INTEGER DEFAULT 0,
    [DDNSType] INTEGER DEFAULT 0,
    [DDNSHostName] VARCHAR(64) DEFAULT '',
    [DDNSID] VARCHAR(64) DEFAULT '',
    [DDNSPwd] VARCHAR(32) DEFAULT '',
    [DDNSUpdateDuration] INTEGER DEFAULT 0,
    [Language] INTEGER DEFAULT 0,
    [DateFormat] INTEGER DEFAULT 0,
    [DateDelimeter] INTEGER DEFAULT 0,
    [TimeChangeOverwriteOption] INTEGER DEFAULT 0,
    [LogDuration] INTEGER DEFAULT 0,
    [SaveLogType] INTEGER DEFAULT 0,
    [DeviceEventSound] VARCHAR(64) DEFAULT '',
    [RecordEventSound] VARCHAR(64) DEFAULT '',
    [UseEventSoundType] INTEGER DEFAULT 0,
    [UseIPFilter] INTEGER DEFAULT 0,
    [AllowedIP1] VARCHAR(128) DEFAULT '',
    [AllowedIP2] VARCHAR(128) DEFAULT '',
    [AllowedIP3] VARCHAR(128) DEFAULT '',
    [AllowedIP4] VARCHAR(128) DEFAULT '',
    [AllowedIP5] VARCHAR(128) DEFAULT '',
    [AllowedIP6] VARCHAR(128) DEFAULT '',
    [AllowedIP7] VARCHAR(128) DEFAULT '',
    [AllowedIP8] VARCHAR(128) DEFAULT '',
    [AllowedIP9] VARCHAR(128) DEFAULT '',
    [AllowedIP10] VARCHAR(128) DEFAULT '',
    [WindowsID] VARCHAR(32) DEFAULT '',
    [WindowsPwd] VARCHAR(32) DEFAULT '',
    [SBRetryCycle] INTEGER DEFAULT 0,
    [SBRetryCount] INTEGER DEFAULT 0,
    [SBUseAutoRemoveFile] INTEGER DEFAULT 0,
    [SBAutoRemoveDay] INTEGER DEFAULT 0,
    [SRBFileSize] INTEGER DEFAULT 0,
    [SRBMinFreeSpace] INTEGER DEFAULT 0,
    [SRBUseAutoRemoveFile] INTEGER DEFAULT 0,
    [SRBAutoRemoveDay] INTEGER DEFAULT 0,
    [SRBUseOverwrite] INTEGER DEFAULT 0,
    [SRBRetryCycle] INTEGER DEFAULT 0,
    [UseSysRestart] INTEGER DEFAULT 0,
    [SysRestartDuration] INTEGER DEFAULT 0,
    [SysRestartTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [NTPSetMode] INTEGER DEFAULT 0,
    [NTPServerAddr] VARCHAR(128) DEFAULT '',
    [NTPUseSchedule] INTEGER DEFAULT 0,
    [NTPCycle] INTEGER DEFAULT 0,
    [HTTPPort] INTEGER DEFAULT 0,
    [RTSPPort] INTEGER DEFAULT 0,
    [RemovedAllocateDisk] INTEGER DEFAULT 0,
    [UseRecoverRec] INTEGER DEFAULT 0
);
CREATE TABLE [WindowsLogon] (
    [StorageUID] INTEGER NOT NULL PRIMARY KEY,
    [ID] VARCHAR(32) DEFAULT '',
    [PWD] VARCHAR(32) DEFAULT '',
    [OrgID] VARCHAR(32) DEFAULT '',
    [OrgPWD] VARCHAR(32) DEFAULT ''
);
CREATE TABLE [StorageDisk] (
    [StorageUID] INTEGER DEFAULT 0,
    [Name] VARCHAR(64) DEFAULT '' COLLATE NOCASE,
    [DiskStatus] INTEGER DEFAULT 0,
    [FormatStatus] INTEGER DEFAULT 0
);
CREATE TABLE [Device] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [UnitCap] INTEGER DEFAULT 0,
    [VendorName] VARCHAR(50) DEFAULT '',
    [ModelName] VARCHAR(50) DEFAULT '',
    [Version] VARCHAR(128) DEFAULT '',
    [AddressType] INTEGER DEFAULT 0,
    [MACAddress] VARCHAR(17) DEFAULT '',
    [Address] VARCHAR(128) DEFAULT '',
    [DevicePort] INTEGER DEFAULT 0,
    [HTTPPort] INTEGER DEFAULT 0,
    [UserID] VARCHAR(50) DEFAULT '',
    [Password] VARCHAR(50) DEFAULT '',
    [Enc] INTEGER DEFAULT 0,
    [DDNSID] VARCHAR(20) DEFAULT '',
    [DisplayName] VARCHAR(50) DEFAULT '',
    [ProtocolType] INTEGER DEFAULT 0
);
CREATE TABLE [Camera] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [UnitCap] INTEGER DEFAULT 0,
    [PtzCap] INTEGER DEFAULT 0,
    [PlayCap] INTEGER DEFAULT 0,
    [SpeedCap] INTEGER DEFAULT 0,
    [SpeedSlowCap] INTEGER DEFAULT 0,
    [VideoOn] INTEGER DEFAULT 0,
    [AudioOn] INTEGER DEFAULT 0,
    [CovertOn] INTEGER DEFAULT 0,
    [ScheduleUID] INTEGER DEFAULT 0,
    [RecType] INTEGER DEFAULT 0,
    [MotionPreRecTime] INTEGER DEFAULT 0,
    [MotionPostRecTime] INTEGER DEFAULT 0,
    [AlarmPreRecTime] INTEGER DEFAULT 0,
    [AlarmPostRecTime] INTEGER DEFAULT 0,
    [VlossPreRecTime] INTEGER DEFAULT 0,
    [IVPreRecTime] INTEGER DEFAULT 0,
    [IVPostRecTime] INTEGER DEFAULT 0,
    [EventDuration] INTEGER DEFAULT 0,
    [VideoSourceCount] INTEGER DEFAULT 0,
    [LiveVideoSource] INTEGER DEFAULT 0,
    [RecordVideoSource] INTEGER DEFAULT 0,
    [LiveVideoSourceUID] INTEGER DEFAULT 0,
    [RecordVideoSourceUID] INTEGER DEFAULT 0,
    [NormalCamResolution] INTEGER DEFAULT 0,
    [NormalCamQuality] INTEGER DEFAULT 0,
    [NormalCamFrameRate] INTEGER DEFAULT 0,
    [ResolutionCap] INTEGER DEFAULT 0,
    [FrameRateCap] INTEGER DEFAULT 0,
    [QualityCap] INTEGER DEFAULT 0,
    [NormalRecFPS] INTEGER DEFAULT 0,
    [NormalRecFrameType] INTEGER DEFAULT 0,
    [EventRecFPS] INTEGER DEFAULT 0,
    [EventRecFrameType] INTEGER DEFAULT 0,
    [NormalMaxRecFPS] INTEGER DEFAULT 0,
    [NormalMaxRecFrameType] INTEGER DEFAULT 0,
    [EventMaxRecFPS] INTEGER DEFAULT 0,
    [EventMaxRecFrameType] INTEGER DEFAULT 0,
    [Disk] INTEGER DEFAULT 0,
    [IsActivation] INTEGER DEFAULT 0,
    [ActivationIndex] INTEGER DEFAULT 0,
    [ScheduleRemoteBackupUID] INTEGER DEFAULT 0,
    [RemoteOID] VARCHAR(20) DEFAULT '',
    [RemoteName] VARCHAR(64) DEFAULT '',
    [RemoteModel] VARCHAR(50) DEFAULT '',
    [LiveVideoSource2] INTEGER DEFAULT 0,
    [LiveVideoSource2UID] INTEGER DEFAULT 0,
    [AutoRemoveDay] INTEGER DEFAULT 0,
    [AudioRecOn] INTEGER DEFAULT 0,
    [AudioPreRecTime] INTEGER DEFAULT 0,
    [AudioPostRecTime] INTEGER DEFAULT 0,
    [RemovedScheduleUID] INTEGER DEFAULT 0,
    [RemovedRecDisk] INTEGER DEFAULT 0
);
CREATE TABLE [CameraAlarmIn] (
    [CameraUID] INTEGER DEFAULT 0,
    [AlarmInUID] INTEGER DEFAULT 0
);
CREATE TABLE [AlarmIn] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [UnitCap] INTEGER DEFAULT 0,
    [Preset] INTEGER DEFAULT 0
);
CREATE TABLE [AlarmOut] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [UnitCap] INTEGER DEFAULT 0,
    [EventStatus] INTEGER DEFAULT 0,
    [IsActivation] INTEGER DEFAULT 0,
    [ActivationIndex] INTEGER DEFAULT 0
);
CREATE TABLE [Video] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [OID] VARCHAR(20) DEFAULT '',
    [UnitCap] INTEGER DEFAULT 0,
    [ResolutionCap] INTEGER DEFAULT 0,
    [FrameRateCap] INTEGER DEFAULT 0,
    [QualityCap] INTEGER DEFAULT 0,
    [ProfileToken] VARCHAR(64) DEFAULT ''
);
CREATE TABLE [UserGroupCamera] (
    [UserGroupUID] INTEGER DEFAULT 0,
    [CameraUID] INTEGER DEFAULT 0
);
CREATE TABLE [UserGroupSite] (
    [UserGroupUID] INTEGER DEFAULT 0,
    [SiteUID] INTEGER DEFAULT 0
);
CREATE TABLE [Site] (
    [UID] INTEGER NOT NULL PRIMARY KEY
);
CREATE TABLE [Layout] (
    [UID] INTEGER NOT NULL PRIMARY KEY
);
CREATE TABLE [ScheduleRecord] (
    [UID] INTEGER NOT NULL PRIMARY KEY
);
CREATE TABLE [ScheduleLine] (
    [ScheduleUID] INTEGER DEFAULT 0,
    [DayOfWeek] INTEGER DEFAULT 0,
    [StartHour] INTEGER DEFAULT 0,
    [StartMin] INTEGER DEFAULT 0,
    [EndHour] INTEGER DEFAULT 0,
    [EndMin] INTEGER DEFAULT 0,
    [ScheduleType] INTEGER DEFAULT 0
);
CREATE TABLE [Holiday] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [Date] DATETIME DEFAULT '2000-01-01 00:00:00',
    [CycleType] INTEGER DEFAULT 0,
    [CycleCount] INTEGER DEFAULT 0,
    [RangeStart] DATETIME DEFAULT '2000-01-01 00:00:00',
    [RangeType] INTEGER DEFAULT 0,
    [RangeCount] INTEGER DEFAULT 0,
    [RangeEnd] DATETIME DEFAULT '2000-01-01 00:00:00'
);
CREATE TABLE [Email] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [Subject] VARCHAR(128) DEFAULT '',
    [SenderName] VARCHAR(64) DEFAULT '',
    [SenderAddr] VARCHAR(64) DEFAULT '',
    [SenderServer] VARCHAR(128) DEFAULT '',
    [UserAthentication] INTEGER DEFAULT 0,
    [SenderID] VARCHAR(32) DEFAULT '',
    [SenderPwd] VARCHAR(32) DEFAULT '',
    [SMTPPort] INTEGER DEFAULT 0,
    [UseSSL] INTEGER DEFAULT 0
);
CREATE TABLE [EmailReceiver] (
    [EmailUID] INTEGER DEFAULT 0,
    [UserUID] INTEGER DEFAULT 0,
    [Address] VARCHAR(64) DEFAULT ''
);
CREATE TABLE [EmailCC] (
    [EmailUID] INTEGER DEFAULT 0,
    [UserUID] INTEGER DEFAULT 0,
    [Address] VARCHAR(64) DEFAULT ''
);
CREATE TABLE [EmailCamera] (
    [EmailUID] INTEGER DEFAULT 0,
    [CameraUID] INTEGER DEFAULT 0,
    [EventType] INTEGER DEFAULT 0
);
CREATE TABLE [EmailCameraAlarm] (
    [EmailUID] INTEGER DEFAULT 0,
    [CameraUID] INTEGER DEFAULT 0,
    [AlarmInUID] INTEGER DEFAULT 0
);
CREATE TABLE [BackupSchedule] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [CycleType] INTEGER DEFAULT 0,
    [BackupDayOfWeek] INTEGER DEFAULT 0,
    [BackupTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [RangeStartDayOfWeek] INTEGER DEFAULT 0,
    [RangeStartTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [RangeEndDayOfWeek] INTEGER DEFAULT 0,
    [RangeEndTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [ServerType] INTEGER DEFAULT 0,
    [NASID] VARCHAR(32) DEFAULT '',
    [NASPassword] VARCHAR(32) DEFAULT '',
    [Path] VARCHAR(128) DEFAULT '',
    [DrivePath] VARCHAR(128) DEFAULT '',
    [ProgressType] INTEGER DEFAULT 0
);
CREATE TABLE [BackupScheduleCamera] (
    [BackupScheduleUID] INTEGER DEFAULT 0,
    [CameraUID] INTEGER DEFAULT 0
);
CREATE TABLE [BackupRemote] (
    [UID] INTEGER NOT NULL PRIMARY KEY
);
CREATE TABLE [BackupRemoteDevice] (
    [BackupRemoteUID] INTEGER DEFAULT 0,
    [DeviceUID] INTEGER DEFAULT 0
);
CREATE TABLE [EventSoundFile] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [FileName] VARCHAR(64) DEFAULT ''
);
CREATE TABLE [ScheduleRemoteBackup] (
    [UID] INTEGER NOT NULL PRIMARY KEY,
    [CycleType] INTEGER DEFAULT 0,
    [StartBackupDayOfWeek] INTEGER DEFAULT 0,
    [StartBackupTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [BackupDuration] INTEGER DEFAULT 0,
    [BackupTargetData] INTEGER DEFAULT 0,
    [Drive] INTEGER DEFAULT 0,
    [BackupType] INTEGER DEFAULT 0
);
CREATE TABLE [ScheduleRemoteBackupLine] (
    [ScheduleRemoteBackupUID] INTEGER DEFAULT 0,
    [DayOfWeek] INTEGER DEFAULT 0,
    [StartHour] INTEGER DEFAULT 0,
    [StartMin] INTEGER DEFAULT 0,
    [EndHour] INTEGER DEFAULT 0,
    [EndMin] INTEGER DEFAULT 0
);
CREATE TABLE [Log] (
    [Type] INTEGER DEFAULT 0,
    [Time] DATETIME DEFAULT '2000-01-01 00:00:00',
    [Description] VARCHAR(128) DEFAULT '',
    [User] VARCHAR(32) DEFAULT '',
    [What] VARCHAR(64) DEFAULT '',
    [StartTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [EndTime] DATETIME DEFAULT '2000-01-01 00:00:00',
    [Before] VARCHAR(32) DEFAULT '',
    [After] VARCHAR(32) DEFAULT ''
);
CREATE INDEX [LogTime] ON [Log] ([Time]);

-- ---------------------------------------------------------------- saved queries: select
CREATE PROCEDURE spSelectSystemRoot AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u
WHERE u.[Type] = 19
ORDER BY u.[UID];
CREATE PROCEDURE spSelectScheduleRoot AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u
WHERE u.[Type] = 20
ORDER BY u.[UID];
CREATE PROCEDURE spSelectUserGroupRoot AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u
WHERE u.[Type] = 21
ORDER BY u.[UID];
CREATE PROCEDURE spSelectMacroRoot AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u
WHERE u.[Type] = 14
ORDER BY u.[UID];
CREATE PROCEDURE spSelectMacroList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u
WHERE u.[Type] = 13
ORDER BY u.[UID];
CREATE PROCEDURE spSelectMasterServerList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[MacAddress], d.[NICName], d.[RemotePort], d.[PeerAddress], d.[ControlPort], d.[IPAddress1]
FROM [Unit] AS u INNER JOIN [MasterServer] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectStorageServerList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[MacAddress1], d.[MacAddress2], d.[RemotePort], d.[Bandwidth1], d.[Bandwidth2], d.[ProtocolType], d.[PeerAddress01], d.[PeerAddress02], d.[PeerAddress03], d.[PeerAddress04], d.[PeerAddress05], d.[ControlPort], d.[MediaPort], d.[UserID], d.[Password], d.[MasterMAC], d.[ServerMode], d.[Version], d.[RecFileSize], d.[UseAutoRemoveFile], d.[AutoRemoveDay], d.[UseOverwrite], d.[MinFreeSpace], d.[NicUseCount], d.[NIC1], d.[NetCfgIPAddress1], d.[NIC2], d.[NetCfgIPAddress2], d.[MaxUserCount], d.[MulticastAddr], d.[MulticastPort], d.[MulticastTTL], d.[UseDDNS], d.[DDNSType], d.[DDNSHostName], d.[DDNSID], d.[DDNSPwd], d.[DDNSUpdateDuration], d.[Language], d.[DateFormat], d.[DateDelimeter], d.[TimeChangeOverwriteOption], d.[LogDuration], d.[SaveLogType], d.[DeviceEventSound], d.[RecordEventSound], d.[UseEventSoundType], d.[UseIPFilter], d.[AllowedIP1], d.[AllowedIP2], d.[AllowedIP3], d.[AllowedIP4], d.[AllowedIP5], d.[AllowedIP6], d.[AllowedIP7], d.[AllowedIP8], d.[AllowedIP9], d.[AllowedIP10], d.[WindowsID], d.[WindowsPwd], d.[SBRetryCycle], d.[SBRetryCount], d.[SBUseAutoRemoveFile], d.[SBAutoRemoveDay], d.[SRBFileSize], d.[SRBMinFreeSpace], d.[SRBUseAutoRemoveFile], d.[SRBAutoRemoveDay], d.[SRBUseOverwrite], d.[SRBRetryCycle], d.[UseSysRestart], d.[SysRestartDuration], d.[SysRestartTime], d.[NTPSetMode], d.[NTPServerAddr], d.[NTPUseSchedule], d.[NTPCycle], d.[HTTPPort], d.[RTSPPort], d.[RemovedAllocateDisk], d.[UseRecoverRec]
FROM [Unit] AS u INNER JOIN [StorageServer] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectDeviceList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[UnitCap], d.[VendorName], d.[ModelName], d.[Version], d.[AddressType], d.[MACAddress], d.[Address], d.[DevicePort], d.[HTTPPort], d.[UserID], d.[Password], d.[Enc], d.[DDNSID], d.[DisplayName], d.[ProtocolType]
FROM [Unit] AS u INNER JOIN [Device] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectCameraList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[UnitCap], d.[PtzCap], d.[PlayCap], d.[SpeedCap], d.[SpeedSlowCap], d.[VideoOn], d.[AudioOn], d.[CovertOn], d.[ScheduleUID], d.[RecType], d.[MotionPreRecTime], d.[MotionPostRecTime], d.[AlarmPreRecTime], d.[AlarmPostRecTime], d.[VlossPreRecTime], d.[IVPreRecTime], d.[IVPostRecTime], d.[EventDuration], d.[VideoSourceCount], d.[LiveVideoSource], d.[RecordVideoSource], d.[LiveVideoSourceUID], d.[RecordVideoSourceUID], d.[NormalCamResolution], d.[NormalCamQuality], d.[NormalCamFrameRate], d.[ResolutionCap], d.[FrameRateCap], d.[QualityCap], d.[NormalRecFPS], d.[NormalRecFrameType], d.[EventRecFPS], d.[EventRecFrameType], d.[NormalMaxRecFPS], d.[NormalMaxRecFrameType], d.[EventMaxRecFPS], d.[EventMaxRecFrameType], d.[Disk], d.[IsActivation], d.[ActivationIndex], d.[ScheduleRemoteBackupUID], d.[RemoteOID], d.[RemoteName], d.[RemoteModel], d.[LiveVideoSource2], d.[LiveVideoSource2UID], d.[AutoRemoveDay], d.[AudioRecOn], d.[AudioPreRecTime], d.[AudioPostRecTime], d.[RemovedScheduleUID], d.[RemovedRecDisk]
FROM [Unit] AS u INNER JOIN [Camera] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectAlarmInList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[UnitCap], d.[Preset]
FROM [Unit] AS u INNER JOIN [AlarmIn] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectAlarmOutList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[UnitCap], d.[EventStatus], d.[IsActivation], d.[ActivationIndex]
FROM [Unit] AS u INNER JOIN [AlarmOut] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectVideoList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[OID], d.[UnitCap], d.[ResolutionCap], d.[FrameRateCap], d.[QualityCap], d.[ProfileToken]
FROM [Unit] AS u INNER JOIN [Video] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectSiteList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u INNER JOIN [Site] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectLayoutList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u INNER JOIN [Layout] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectScheduleRecordList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u INNER JOIN [ScheduleRecord] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectHolidayList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[Date], d.[CycleType], d.[CycleCount], d.[RangeStart], d.[RangeType], d.[RangeCount], d.[RangeEnd]
FROM [Unit] AS u INNER JOIN [Holiday] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectEmailList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[Subject], d.[SenderName], d.[SenderAddr], d.[SenderServer], d.[UserAthentication], d.[SenderID], d.[SenderPwd], d.[SMTPPort], d.[UseSSL]
FROM [Unit] AS u INNER JOIN [Email] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectBackupScheduleList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[CycleType], d.[BackupDayOfWeek], d.[BackupTime], d.[RangeStartDayOfWeek], d.[RangeStartTime], d.[RangeEndDayOfWeek], d.[RangeEndTime], d.[ServerType], d.[NASID], d.[NASPassword], d.[Path], d.[DrivePath], d.[ProgressType]
FROM [Unit] AS u INNER JOIN [BackupSchedule] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectScheduleRemoteBackupList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[CycleType], d.[StartBackupDayOfWeek], d.[StartBackupTime], d.[BackupDuration], d.[BackupTargetData], d.[Drive], d.[BackupType]
FROM [Unit] AS u INNER JOIN [ScheduleRemoteBackup] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectUserAndGroupList AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description],
       d.[Password], d.[Phone], d.[Email], d.[FuncPermission]
FROM [Unit] AS u INNER JOIN [User] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectEventSoundFileList AS
SELECT u.[UID], u.[Type], u.[Name], d.[FileName]
FROM [Unit] AS u INNER JOIN [EventSoundFile] AS d ON u.[UID] = d.[UID]
ORDER BY u.[UID];
CREATE PROCEDURE spSelectUserGroupSiteList (@UserGroupUID INTEGER) AS
SELECT u.[UID], u.[Type], u.[DepthP], u.[DepthL], u.[ParentPID], u.[ParentLID], u.[Name], u.[Status], u.[Description]
FROM [Unit] AS u INNER JOIN [UserGroupSite] AS g ON u.[UID] = g.[SiteUID]
WHERE g.[UserGroupUID] = @UserGroupUID
ORDER BY u.[UID];
CREATE PROCEDURE spSelectCameraAlarmInWithCUID (@CameraUID INTEGER) AS
SELECT [AlarmInUID] FROM [CameraAlarmIn] WHERE [CameraUID] = @CameraUID ORDER BY [AlarmInUID];
CREATE PROCEDURE spSelectUserGroupCameraWithUGUID (@UserGroupUID INTEGER) AS
SELECT [CameraUID] FROM [UserGroupCamera] WHERE [UserGroupUID] = @UserGroupUID ORDER BY [CameraUID];
CREATE PROCEDURE spSelectScheduleLineListWithSUIDWeek (@ScheduleUID INTEGER, @DayOfWeek INTEGER) AS
SELECT [ScheduleUID], [DayOfWeek], [StartHour], [StartMin], [EndHour], [EndMin], [ScheduleType]
FROM [ScheduleLine]
WHERE [ScheduleUID] = @ScheduleUID AND [DayOfWeek] = @DayOfWeek
ORDER BY [StartHour], [StartMin];
CREATE PROCEDURE spSelectScheduleRemoteBackupLineListWithSRBUIDWeek (@ScheduleRemoteBackupUID INTEGER, @DayOfWeek INTEGER) AS
SELECT [ScheduleRemoteBackupUID], [DayOfWeek], [StartHour], [StartMin], [EndHour], [EndMin]
FROM [ScheduleRemoteBackupLine]
WHERE [ScheduleRemoteBackupUID] = @ScheduleRemoteBackupUID AND [DayOfWeek] = @DayOfWeek
ORDER BY [StartHour], [StartMin];
CREATE PROCEDURE spSelectEmailReceiverWithEUID (@EmailUID INTEGER) AS
SELECT [UserUID], [Address] FROM [EmailReceiver] WHERE [EmailUID] = @EmailUID;
CREATE PROCEDURE spSelectEmailCCWithEUID (@EmailUID INTEGER) AS
SELECT [UserUID], [Address] FROM [EmailCC] WHERE [EmailUID] = @EmailUID;
CREATE PROCEDURE spSelectEmailCameraWithEUID (@EmailUID INTEGER) AS
SELECT [EmailUID], [CameraUID], [EventType] FROM [EmailCamera] WHERE [EmailUID] = @EmailUID;
CREATE PROCEDURE spSelectEmailCameraAlarmWithCUID (@EmailUID INTEGER, @CameraUID INTEGER) AS
SELECT [AlarmInUID] FROM [EmailCameraAlarm] WHERE [EmailUID] = @EmailUID AND [CameraUID] = @CameraUID;
CREATE PROCEDURE spSelectBackupScheduleCameraWithBSUID (@BackupScheduleUID INTEGER) AS
SELECT [CameraUID] FROM [BackupScheduleCamera] WHERE [BackupScheduleUID] = @BackupScheduleUID;
CREATE PROCEDURE spSelectStorageDiskWithSUIDName (@StorageUID INTEGER, @Name VARCHAR(64)) AS
SELECT [DiskStatus], [FormatStatus] FROM [StorageDisk] WHERE [StorageUID] = @StorageUID AND [Name] = @Name;
CREATE PROCEDURE spSelectStorageDiskWithSUID (@StorageUID INTEGER) AS
SELECT [Name], [DiskStatus], [FormatStatus] FROM [StorageDisk] WHERE [StorageUID] = @StorageUID ORDER BY [Name];
CREATE PROCEDURE spSelectLogWithTime (@StartTime DATETIME, @EndTime DATETIME, @Type01 INTEGER, @Type02 INTEGER, @Type03 INTEGER, @Type04 INTEGER, @Type05 INTEGER, @Type06 INTEGER, @Type07 INTEGER, @Type08 INTEGER, @Type09 INTEGER, @Type10 INTEGER, @Type11 INTEGER, @Type12 INTEGER, @Type13 INTEGER, @Type14 INTEGER, @Type15 INTEGER, @Type16 INTEGER, @Type17 INTEGER, @Type18 INTEGER, @Type19 INTEGER, @Type20 INTEGER, @Type21 INTEGER, @Type22 INTEGER, @Type23 INTEGER, @Type25 INTEGER, @Type26 INTEGER, @Type27 INTEGER, @Type28 INTEGER, @Type24 INTEGER) AS
SELECT [Type], [Time], [Description], [User], [What], [StartTime], [EndTime], [Before], [After]
FROM [Log]
WHERE [Time] BETWEEN @StartTime AND @EndTime
  AND [Type] IN (@Type01, @Type02, @Type03, @Type04, @Type05, @Type06, @Type07, @Type08, @Type09, @Type10, @Type11, @Type12, @Type13, @Type14, @Type15, @Type16, @Type17, @Type18, @Type19, @Type20, @Type21, @Type22, @Type23, @Type25, @Type26, @Type27, @Type28, @Type24)
ORDER BY [Time] DESC;

-- ---------------------------------------------------------------- saved queries: insert
CREATE PROCEDURE spInsertUnit (@UID INTEGER, @Type INTEGER, @DepthP INTEGER, @DepthL INTEGER, @ParentPID INTEGER, @ParentLID INTEGER, @Name VARCHAR(64), @Status INTEGER, @Description VARCHAR(50)) AS
INSERT INTO [Unit] ([UID], [Type], [DepthP], [DepthL], [ParentPID], [ParentLID], [Name], [Status], [Description])
VALUES (@UID, @Type, @DepthP, @DepthL, @ParentPID, @ParentLID, @Name, @Status, @Description);
CREATE PROCEDURE spInsertMasterServer (@UID INTEGER, @OID VARCHAR(20), @MacAddress VARCHAR(17), @NICName VARCHAR(255), @RemotePort INTEGER, @PeerAddress VARCHAR(128), @ControlPort INTEGER, @IPAddress1 VARCHAR(15)) AS
INSERT INTO [MasterServer] ([UID], [OID], [MacAddress], [NICName], [RemotePort], [PeerAddress], [ControlPort], [IPAddress1])
VALUES (@UID, @OID, @MacAddress, @NICName, @RemotePort, @PeerAddress, @ControlPort, @IPAddress1);
CREATE PROCEDURE spInsertStorageServer (@UID INTEGER, @OID VARCHAR(20), @MacAddress1 VARCHAR(17), @MacAddress2 VARCHAR(17), @RemotePort INTEGER, @Bandwidth1 INTEGER, @Bandwidth2 INTEGER, @ProtocolType INTEGER, @PeerAddress01 VARCHAR(128), @PeerAddress02 VARCHAR(128), @PeerAddress03 VARCHAR(128), @PeerAddress04 VARCHAR(128), @PeerAddress05 VARCHAR(128), @ControlPort INTEGER, @MediaPort INTEGER, @UserID VARCHAR(64), @Password VARCHAR(32), @MasterMAC VARCHAR(17), @ServerMode INTEGER, @Version VARCHAR(32), @RecFileSize INTEGER, @UseAutoRemoveFile INTEGER, @AutoRemoveDay INTEGER, @UseOverwrite INTEGER, @MinFreeSpace INTEGER, @NicUseCount INTEGER, @NIC1 VARCHAR(255), @NetCfgIPAddress1 VARCHAR(15), @NIC2 VARCHAR(255), @NetCfgIPAddress2 VARCHAR(15), @MaxUserCount INTEGER, @MulticastAddr VARCHAR(15), @MulticastPort INTEGER, @MulticastTTL INTEGER, @UseDDNS INTEGER, @DDNSType INTEGER, @DDNSHostName VARCHAR(64), @DDNSID VARCHAR(64), @DDNSPwd VARCHAR(32), @DDNSUpdateDuration INTEGER, @Language INTEGER, @DateFormat INTEGER, @DateDelimeter INTEGER, @TimeChangeOverwriteOption INTEGER, @LogDuration INTEGER, @SaveLogType INTEGER, @DeviceEventSound VARCHAR(64), @RecordEventSound VARCHAR(64), @UseEventSoundType INTEGER, @UseIPFilter INTEGER, @AllowedIP1 VARCHAR(128), @AllowedIP2 VARCHAR(128), @AllowedIP3 VARCHAR(128), @AllowedIP4 VARCHAR(128), @AllowedIP5 VARCHAR(128), @AllowedIP6 VARCHAR(128), @AllowedIP7 VARCHAR(128), @AllowedIP8 VARCHAR(128), @AllowedIP9 VARCHAR(128), @AllowedIP10 VARCHAR(128), @WindowsID VARCHAR(32), @WindowsPwd VARCHAR(32), @SBRetryCycle INTEGER, @SBRetryCount INTEGER, @SBUseAutoRemoveFile INTEGER, @SBAutoRemoveDay INTEGER, @SRBFileSize INTEGER, @SRBMinFreeSpace INTEGER, @SRBUseAutoRemoveFile INTEGER, @SRBAutoRemoveDay INTEGER, @SRBUseOverwrite INTEGER, @SRBRetryCycle INTEGER, @UseSysRestart INTEGER, @SysRestartDuration INTEGER, @SysRestartTime DATETIME, @NTPSetMode INTEGER, @NTPServerAddr VARCHAR(128), @NTPUseSchedule INTEGER, @NTPCycle INTEGER, @HTTPPort INTEGER, @RTSPPort INTEGER, @RemovedAllocateDisk INTEGER, @UseRecoverRec INTEGER) AS
INSERT INTO [StorageServer] ([UID], [OID], [MacAddress1], [MacAddress2], [RemotePort], [Bandwidth1], [Bandwidth2], [ProtocolType], [PeerAddress01], [PeerAddress02], [PeerAddress03], [PeerAddress04], [PeerAddress05], [ControlPort], [MediaPort], [UserID], [Password], [MasterMAC], [ServerMode], [Version], [RecFileSize], [UseAutoRemoveFile], [AutoRemoveDay], [UseOverwrite], [MinFreeSpace], [NicUseCount], [NIC1], [NetCfgIPAddress1], [NIC2], [NetCfgIPAddress2], [MaxUserCount], [MulticastAddr], [MulticastPort], [MulticastTTL], [UseDDNS], [DDNSType], [DDNSHostName], [DDNSID], [DDNSPwd], [DDNSUpdateDuration], [Language], [DateFormat], [DateDelimeter], [TimeChangeOverwriteOption], [LogDuration], [SaveLogType], [DeviceEventSound], [RecordEventSound], [UseEventSoundType], [UseIPFilter], [AllowedIP1], [AllowedIP2], [AllowedIP3], [AllowedIP4], [AllowedIP5], [AllowedIP6], [AllowedIP7], [AllowedIP8], [AllowedIP9], [AllowedIP10], [WindowsID], [WindowsPwd], [SBRetryCycle], [SBRetryCount], [SBUseAutoRemoveFile], [SBAutoRemoveDay], [SRBFileSize], [SRBMinFreeSpace], [SRBUseAutoRemoveFile], [SRBAutoRemoveDay], [SRBUseOverwrite], [SRBRetryCycle], [UseSysRestart], [SysRestartDuration], [SysRestartTime], [NTPSetMode], [NTPServerAddr], [NTPUseSchedule], [NTPCycle], [HTTPPort], [RTSPPort], [RemovedAllocateDisk], [UseRecoverRec])
VALUES (@UID, @OID, @MacAddress1, @MacAddress2, @RemotePort, @Bandwidth1, @Bandwidth2, @ProtocolType, @PeerAddress01, @PeerAddress02, @PeerAddress03, @PeerAddress04, @PeerAddress05, @ControlPort, @MediaPort, @UserID, @Password, @MasterMAC, @ServerMode, @Version, @RecFileSize, @UseAutoRemoveFile, @AutoRemoveDay, @UseOverwrite, @MinFreeSpace, @NicUseCount, @NIC1, @NetCfgIPAddress1, @NIC2, @NetCfgIPAddress2, @MaxUserCount, @MulticastAddr, @MulticastPort, @MulticastTTL, @UseDDNS, @DDNSType, @DDNSHostName, @DDNSID, @DDNSPwd, @DDNSUpdateDuration, @Language, @DateFormat, @DateDelimeter, @TimeChangeOverwriteOption, @LogDuration, @SaveLogType, @DeviceEventSound, @RecordEventSound, @UseEventSoundType, @UseIPFilter, @AllowedIP1, @AllowedIP2, @AllowedIP3, @AllowedIP4, @AllowedIP5, @AllowedIP6, @AllowedIP7, @AllowedIP8, @AllowedIP9, @AllowedIP10, @WindowsID, @WindowsPwd, @SBRetryCycle, @SBRetryCount, @SBUseAutoRemoveFile, @SBAutoRemoveDay, @SRBFileSize, @SRBMinFreeSpace, @SRBUseAutoRemoveFile, @SRBAutoRemoveDay, @SRBUseOverwrite, @SRBRetryCycle, @UseSysRestart, @SysRestartDuration, @SysRestartTime, @NTPSetMode, @NTPServerAddr, @NTPUseSchedule, @NTPCycle, @HTTPPort, @RTSPPort, @RemovedAllocateDisk, @UseRecoverRec);
CREATE PROCEDURE spInsertDevice (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @VendorName VARCHAR(50), @ModelName VARCHAR(50), @Version VARCHAR(128), @AddressType INTEGER, @MACAddress VARCHAR(17), @Address VARCHAR(128), @DevicePort INTEGER, @HTTPPort INTEGER, @UserID VARCHAR(50), @Password VARCHAR(50), @Enc INTEGER, @DDNSID VARCHAR(20), @DisplayName VARCHAR(50), @ProtocolType INTEGER) AS
INSERT INTO [Device] ([UID], [OID], [UnitCap], [VendorName], [ModelName], [Version], [AddressType], [MACAddress], [Address], [DevicePort], [HTTPPort], [UserID], [Password], [Enc], [DDNSID], [DisplayName], [ProtocolType])
VALUES (@UID, @OID, @UnitCap, @VendorName, @ModelName, @Version, @AddressType, @MACAddress, @Address, @DevicePort, @HTTPPort, @UserID, @Password, @Enc, @DDNSID, @DisplayName, @ProtocolType);
CREATE PROCEDURE spInsertCamera (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @PtzCap INTEGER, @PlayCap INTEGER, @SpeedCap INTEGER, @SpeedSlowCap INTEGER, @VideoOn INTEGER, @AudioOn INTEGER, @CovertOn INTEGER, @ScheduleUID INTEGER, @RecType INTEGER, @MotionPreRecTime INTEGER, @MotionPostRecTime INTEGER, @AlarmPreRecTime INTEGER, @AlarmPostRecTime INTEGER, @VlossPreRecTime INTEGER, @IVPreRecTime INTEGER, @IVPostRecTime INTEGER, @EventDuration INTEGER, @VideoSourceCount INTEGER, @LiveVideoSource INTEGER, @RecordVideoSource INTEGER, @LiveVideoSourceUID INTEGER, @RecordVideoSourceUID INTEGER, @NormalCamResolution INTEGER, @NormalCamQuality INTEGER, @NormalCamFrameRate INTEGER, @ResolutionCap VARCHAR, @FrameRateCap VARCHAR, @QualityCap VARCHAR, @NormalRecFPS INTEGER, @NormalRecFrameType INTEGER, @EventRecFPS INTEGER, @EventRecFrameType INTEGER, @NormalMaxRecFPS INTEGER, @NormalMaxRecFrameType INTEGER, @EventMaxRecFPS INTEGER, @EventMaxRecFrameType INTEGER, @Disk INTEGER, @IsActivation INTEGER, @ActivationIndex INTEGER, @ScheduleRemoteBackupUID INTEGER, @RemoteOID VARCHAR(20), @RemoteName VARCHAR(64), @RemoteModel VARCHAR(50), @LiveVideoSource2 INTEGER, @LiveVideoSource2UID INTEGER, @AutoRemoveDay INTEGER, @AudioRecOn INTEGER, @AudioPreRecTime INTEGER, @AudioPostRecTime INTEGER, @RemovedScheduleUID INTEGER, @RemovedRecDisk INTEGER) AS
INSERT INTO [Camera] ([UID], [OID], [UnitCap], [PtzCap], [PlayCap], [SpeedCap], [SpeedSlowCap], [VideoOn], [AudioOn], [CovertOn], [ScheduleUID], [RecType], [MotionPreRecTime], [MotionPostRecTime], [AlarmPreRecTime], [AlarmPostRecTime], [VlossPreRecTime], [IVPreRecTime], [IVPostRecTime], [EventDuration], [VideoSourceCount], [LiveVideoSource], [RecordVideoSource], [LiveVideoSourceUID], [RecordVideoSourceUID], [NormalCamResolution], [NormalCamQuality], [NormalCamFrameRate], [ResolutionCap], [FrameRateCap], [QualityCap], [NormalRecFPS], [NormalRecFrameType], [EventRecFPS], [EventRecFrameType], [NormalMaxRecFPS], [NormalMaxRecFrameType], [EventMaxRecFPS], [EventMaxRecFrameType], [Disk], [IsActivation], [ActivationIndex], [ScheduleRemoteBackupUID], [RemoteOID], [RemoteName], [RemoteModel], [LiveVideoSource2], [LiveVideoSource2UID], [AutoRemoveDay], [AudioRecOn], [AudioPreRecTime], [AudioPostRecTime], [RemovedScheduleUID], [RemovedRecDisk])
VALUES (@UID, @OID, @UnitCap, @PtzCap, @PlayCap, @SpeedCap, @SpeedSlowCap, @VideoOn, @AudioOn, @CovertOn, @ScheduleUID, @RecType, @MotionPreRecTime, @MotionPostRecTime, @AlarmPreRecTime, @AlarmPostRecTime, @VlossPreRecTime, @IVPreRecTime, @IVPostRecTime, @EventDuration, @VideoSourceCount, @LiveVideoSource, @RecordVideoSource, @LiveVideoSourceUID, @RecordVideoSourceUID, @NormalCamResolution, @NormalCamQuality, @NormalCamFrameRate, @ResolutionCap, @FrameRateCap, @QualityCap, @NormalRecFPS, @NormalRecFrameType, @EventRecFPS, @EventRecFrameType, @NormalMaxRecFPS, @NormalMaxRecFrameType, @EventMaxRecFPS, @EventMaxRecFrameType, @Disk, @IsActivation, @ActivationIndex, @ScheduleRemoteBackupUID, @RemoteOID, @RemoteName, @RemoteModel, @LiveVideoSource2, @LiveVideoSource2UID, @AutoRemoveDay, @AudioRecOn, @AudioPreRecTime, @AudioPostRecTime, @RemovedScheduleUID, @RemovedRecDisk);
CREATE PROCEDURE spInsertCameraAlarmIn (@CameraUID INTEGER, @AlarmInUID INTEGER) AS
INSERT INTO [CameraAlarmIn] ([CameraUID], [AlarmInUID])
VALUES (@CameraUID, @AlarmInUID);
CREATE PROCEDURE spInsertAlarmIn (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @Preset INTEGER) AS
INSERT INTO [AlarmIn] ([UID], [OID], [UnitCap], [Preset])
VALUES (@UID, @OID, @UnitCap, @Preset);
CREATE PROCEDURE spInsertAlarmOut (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @EventStatus INTEGER, @IsActivation INTEGER, @ActivationIndex INTEGER) AS
INSERT INTO [AlarmOut] ([UID], [OID], [UnitCap], [EventStatus], [IsActivation], [ActivationIndex])
VALUES (@UID, @OID, @UnitCap, @EventStatus, @IsActivation, @ActivationIndex);
CREATE PROCEDURE spInsertVideo (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @ResolutionCap INTEGER, @FrameRateCap INTEGER, @QualityCap INTEGER, @ProfileToken VARCHAR(64)) AS
INSERT INTO [Video] ([UID], [OID], [UnitCap], [ResolutionCap], [FrameRateCap], [QualityCap], [ProfileToken])
VALUES (@UID, @OID, @UnitCap, @ResolutionCap, @FrameRateCap, @QualityCap, @ProfileToken);
CREATE PROCEDURE spInsertUser (@UID INTEGER, @Type INTEGER, @Password VARCHAR(32), @Phone VARCHAR(32), @Email VARCHAR(64), @FuncPermission INTEGER) AS
INSERT INTO [User] ([UID], [Type], [Password], [Phone], [Email], [FuncPermission])
VALUES (@UID, @Type, @Password, @Phone, @Email, @FuncPermission);
CREATE PROCEDURE spInsertUserGroupCamera (@UserGroupUID INTEGER, @CameraUID INTEGER) AS
INSERT INTO [UserGroupCamera] ([UserGroupUID], [CameraUID])
VALUES (@UserGroupUID, @CameraUID);
CREATE PROCEDURE spInsertSchedule (@UID INTEGER) AS
INSERT INTO [ScheduleRecord] ([UID])
VALUES (@UID);
CREATE PROCEDURE spInsertScheduleLine (@ScheduleUID INTEGER, @DayOfWeek INTEGER, @StartHour INTEGER, @StartMin INTEGER, @EndHour INTEGER, @EndMin INTEGER, @ScheduleType INTEGER) AS
INSERT INTO [ScheduleLine] ([ScheduleUID], [DayOfWeek], [StartHour], [StartMin], [EndHour], [EndMin], [ScheduleType])
VALUES (@ScheduleUID, @DayOfWeek, @StartHour, @StartMin, @EndHour, @EndMin, @ScheduleType);
CREATE PROCEDURE spInsertHoliday (@UID INTEGER, @Date DATETIME, @CycleType INTEGER, @CycleCount INTEGER, @RangeStart DATETIME, @RangeType INTEGER, @RangeCount INTEGER, @RangeEnd DATETIME) AS
INSERT INTO [Holiday] ([UID], [Date], [CycleType], [CycleCount], [RangeStart], [RangeType], [RangeCount], [RangeEnd])
VALUES (@UID, @Date, @CycleType, @CycleCount, @RangeStart, @RangeType, @RangeCount, @RangeEnd);
CREATE PROCEDURE spInsertEmail (@UID INTEGER, @Subject VARCHAR(128), @SenderName VARCHAR(64), @SenderAddr VARCHAR(64), @SenderServer VARCHAR(128), @UserAthentication INTEGER, @SenderID VARCHAR(32), @SenderPwd VARCHAR(32), @SMTPPort INTEGER, @UseSSL INTEGER) AS
INSERT INTO [Email] ([UID], [Subject], [SenderName], [SenderAddr], [SenderServer], [UserAthentication], [SenderID], [SenderPwd], [SMTPPort], [UseSSL])
VALUES (@UID, @Subject, @SenderName, @SenderAddr, @SenderServer, @UserAthentication, @SenderID, @SenderPwd, @SMTPPort, @UseSSL);
CREATE PROCEDURE spInsertEmailReceiver (@EmailUID INTEGER, @UserUID INTEGER, @Address VARCHAR(64)) AS
INSERT INTO [EmailReceiver] ([EmailUID], [UserUID], [Address])
VALUES (@EmailUID, @UserUID, @Address);
CREATE PROCEDURE spInsertEmailCC (@EmailUID INTEGER, @UserUID INTEGER, @Address VARCHAR(64)) AS
INSERT INTO [EmailCC] ([EmailUID], [UserUID], [Address])
VALUES (@EmailUID, @UserUID, @Address);
CREATE PROCEDURE spInsertEmailCamera (@EmailUID INTEGER, @CameraUID INTEGER, @EventType INTEGER) AS
INSERT INTO [EmailCamera] ([EmailUID], [CameraUID], [EventType])
VALUES (@EmailUID, @CameraUID, @EventType);
CREATE PROCEDURE spInsertEmailCameraAlarm (@EmailUID INTEGER, @CameraUID INTEGER, @AlarmInUID INTEGER) AS
INSERT INTO [EmailCameraAlarm] ([EmailUID], [CameraUID], [AlarmInUID])
VALUES (@EmailUID, @CameraUID, @AlarmInUID);
CREATE PROCEDURE spInsertBackupSchedule (@UID INTEGER, @CycleType INTEGER, @BackupDayOfWeek INTEGER, @BackupTime DATETIME, @RangeStartDayOfWeek INTEGER, @RangeStartTime DATETIME, @RangeEndDayOfWeek INTEGER, @RangeEndTime DATETIME, @ServerType INTEGER, @NASID VARCHAR(32), @NASPassword VARCHAR(32), @Path VARCHAR(128), @DrivePath VARCHAR(128), @ProgressType INTEGER) AS
INSERT INTO [BackupSchedule] ([UID], [CycleType], [BackupDayOfWeek], [BackupTime], [RangeStartDayOfWeek], [RangeStartTime], [RangeEndDayOfWeek], [RangeEndTime], [ServerType], [NASID], [NASPassword], [Path], [DrivePath], [ProgressType])
VALUES (@UID, @CycleType, @BackupDayOfWeek, @BackupTime, @RangeStartDayOfWeek, @RangeStartTime, @RangeEndDayOfWeek, @RangeEndTime, @ServerType, @NASID, @NASPassword, @Path, @DrivePath, @ProgressType);
CREATE PROCEDURE spInsertBackupScheduleCamera (@BackupScheduleUID INTEGER, @CameraUID INTEGER) AS
INSERT INTO [BackupScheduleCamera] ([BackupScheduleUID], [CameraUID])
VALUES (@BackupScheduleUID, @CameraUID);
CREATE PROCEDURE spInsertStorageDisk (@StorageUID INTEGER, @Name VARCHAR(64), @DiskStatus INTEGER, @FormatStatus INTEGER) AS
INSERT INTO [StorageDisk] ([StorageUID], [Name], [DiskStatus], [FormatStatus])
VALUES (@StorageUID, @Name, @DiskStatus, @FormatStatus);
CREATE PROCEDURE spInsertEventSoundFile (@UID INTEGER, @FileName VARCHAR(64)) AS
INSERT INTO [EventSoundFile] ([UID], [FileName])
VALUES (@UID, @FileName);
CREATE PROCEDURE spInsertScheduleRemoteBackup (@UID INTEGER, @CycleType INTEGER, @StartBackupDayOfWeek INTEGER, @StartBackupTime DATETIME, @BackupDuration INTEGER, @BackupTargetData INTEGER, @Drive INTEGER, @BackupType INTEGER) AS
INSERT INTO [ScheduleRemoteBackup] ([UID], [CycleType], [StartBackupDayOfWeek], [StartBackupTime], [BackupDuration], [BackupTargetData], [Drive], [BackupType])
VALUES (@UID, @CycleType, @StartBackupDayOfWeek, @StartBackupTime, @BackupDuration, @BackupTargetData, @Drive, @BackupType);
CREATE PROCEDURE spInsertScheduleRemoteBackupLine (@ScheduleRemoteBackupUID INTEGER, @DayOfWeek INTEGER, @StartHour INTEGER, @StartMin INTEGER, @EndHour INTEGER, @EndMin INTEGER) AS
INSERT INTO [ScheduleRemoteBackupLine] ([ScheduleRemoteBackupUID], [DayOfWeek], [StartHour], [StartMin], [EndHour], [EndMin])
VALUES (@ScheduleRemoteBackupUID, @DayOfWeek, @StartHour, @StartMin, @EndHour, @EndMin);
CREATE PROCEDURE spInsertLog (@Type INTEGER, @Time DATETIME, @Description VARCHAR(128), @User VARCHAR(32), @What VARCHAR(64), @StartTime DATETIME, @EndTime DATETIME, @Before VARCHAR(32), @After VARCHAR(32)) AS
INSERT INTO [Log] ([Type], [Time], [Description], [User], [What], [StartTime], [EndTime], [Before], [After])
VALUES (@Type, @Time, @Description, @User, @What, @StartTime, @EndTime, @Before, @After);

-- ---------------------------------------------------------------- saved queries: update
CREATE PROCEDURE spUpdateUnit (@UID INTEGER, @Type INTEGER, @DepthP INTEGER, @DepthL INTEGER, @ParentPID INTEGER, @ParentLID INTEGER, @Name VARCHAR(64), @Status INTEGER, @Description VARCHAR(50)) AS
UPDATE [Unit] SET [Type] = @Type, [DepthP] = @DepthP, [DepthL] = @DepthL, [ParentPID] = @ParentPID, [ParentLID] = @ParentLID, [Name] = @Name, [Status] = @Status, [Description] = @Description
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateMasterServer (@UID INTEGER, @OID VARCHAR(20), @MacAddress VARCHAR(17), @NICName VARCHAR(255), @RemotePort INTEGER, @PeerAddress VARCHAR(128), @ControlPort INTEGER, @IPAddress1 VARCHAR(15)) AS
UPDATE [MasterServer] SET [OID] = @OID, [MacAddress] = @MacAddress, [NICName] = @NICName, [RemotePort] = @RemotePort, [PeerAddress] = @PeerAddress, [ControlPort] = @ControlPort, [IPAddress1] = @IPAddress1
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateStorageServer (@UID INTEGER, @OID VARCHAR(20), @MacAddress1 VARCHAR(17), @MacAddress2 VARCHAR(17), @RemotePort INTEGER, @Bandwidth1 INTEGER, @Bandwidth2 INTEGER, @ProtocolType INTEGER, @PeerAddress01 VARCHAR(128), @PeerAddress02 VARCHAR(128), @PeerAddress03 VARCHAR(128), @PeerAddress04 VARCHAR(128), @PeerAddress05 VARCHAR(128), @ControlPort INTEGER, @MediaPort INTEGER, @UserID VARCHAR(64), @Password VARCHAR(32), @MasterMAC VARCHAR(17), @ServerMode INTEGER, @Version VARCHAR(32), @RecFileSize INTEGER, @UseAutoRemoveFile INTEGER, @AutoRemoveDay INTEGER, @UseOverwrite INTEGER, @MinFreeSpace INTEGER, @NicUseCount INTEGER, @NIC1 VARCHAR(255), @NetCfgIPAddress1 VARCHAR(15), @NIC2 VARCHAR(255), @NetCfgIPAddress2 VARCHAR(15), @MaxUserCount INTEGER, @MulticastAddr VARCHAR(15), @MulticastPort INTEGER, @MulticastTTL INTEGER, @UseDDNS INTEGER, @DDNSType INTEGER, @DDNSHostName VARCHAR(64), @DDNSID VARCHAR(64), @DDNSPwd VARCHAR(32), @DDNSUpdateDuration INTEGER, @Language INTEGER, @DateFormat INTEGER, @DateDelimeter INTEGER, @TimeChangeOverwriteOption INTEGER, @LogDuration INTEGER, @SaveLogType INTEGER, @DeviceEventSound VARCHAR(64), @RecordEventSound VARCHAR(64), @UseEventSoundType INTEGER, @UseIPFilter INTEGER, @AllowedIP1 VARCHAR(128), @AllowedIP2 VARCHAR(128), @AllowedIP3 VARCHAR(128), @AllowedIP4 VARCHAR(128), @AllowedIP5 VARCHAR(128), @AllowedIP6 VARCHAR(128), @AllowedIP7 VARCHAR(128), @AllowedIP8 VARCHAR(128), @AllowedIP9 VARCHAR(128), @AllowedIP10 VARCHAR(128), @WindowsID VARCHAR(32), @WindowsPwd VARCHAR(32), @SBRetryCycle INTEGER, @SBRetryCount INTEGER, @SBUseAutoRemoveFile INTEGER, @SBAutoRemoveDay INTEGER, @SRBFileSize INTEGER, @SRBMinFreeSpace INTEGER, @SRBUseAutoRemoveFile INTEGER, @SRBAutoRemoveDay INTEGER, @SRBUseOverwrite INTEGER, @SRBRetryCycle INTEGER, @UseSysRestart INTEGER, @SysRestartDuration INTEGER, @SysRestartTime DATETIME, @NTPSetMode INTEGER, @NTPServerAddr VARCHAR(128), @NTPUseSchedule INTEGER, @NTPCycle INTEGER, @HTTPPort INTEGER, @RTSPPort INTEGER, @RemovedAllocateDisk INTEGER, @UseRecoverRec INTEGER) AS
UPDATE [StorageServer] SET [OID] = @OID, [MacAddress1] = @MacAddress1, [MacAddress2] = @MacAddress2, [RemotePort] = @RemotePort, [Bandwidth1] = @Bandwidth1, [Bandwidth2] = @Bandwidth2, [ProtocolType] = @ProtocolType, [PeerAddress01] = @PeerAddress01, [PeerAddress02] = @PeerAddress02, [PeerAddress03] = @PeerAddress03, [PeerAddress04] = @PeerAddress04, [PeerAddress05] = @PeerAddress05, [ControlPort] = @ControlPort, [MediaPort] = @MediaPort, [UserID] = @UserID, [Password] = @Password, [MasterMAC] = @MasterMAC, [ServerMode] = @ServerMode, [Version] = @Version, [RecFileSize] = @RecFileSize, [UseAutoRemoveFile] = @UseAutoRemoveFile, [AutoRemoveDay] = @AutoRemoveDay, [UseOverwrite] = @UseOverwrite, [MinFreeSpace] = @MinFreeSpace, [NicUseCount] = @NicUseCount, [NIC1] = @NIC1, [NetCfgIPAddress1] = @NetCfgIPAddress1, [NIC2] = @NIC2, [NetCfgIPAddress2] = @NetCfgIPAddress2, [MaxUserCount] = @MaxUserCount, [MulticastAddr] = @MulticastAddr, [MulticastPort] = @MulticastPort, [MulticastTTL] = @MulticastTTL, [UseDDNS] = @UseDDNS, [DDNSType] = @DDNSType, [DDNSHostName] = @DDNSHostName, [DDNSID] = @DDNSID, [DDNSPwd] = @DDNSPwd, [DDNSUpdateDuration] = @DDNSUpdateDuration, [Language] = @Language, [DateFormat] = @DateFormat, [DateDelimeter] = @DateDelimeter, [TimeChangeOverwriteOption] = @TimeChangeOverwriteOption, [LogDuration] = @LogDuration, [SaveLogType] = @SaveLogType, [DeviceEventSound] = @DeviceEventSound, [RecordEventSound] = @RecordEventSound, [UseEventSoundType] = @UseEventSoundType, [UseIPFilter] = @UseIPFilter, [AllowedIP1] = @AllowedIP1, [AllowedIP2] = @AllowedIP2, [AllowedIP3] = @AllowedIP3, [AllowedIP4] = @AllowedIP4, [AllowedIP5] = @AllowedIP5, [AllowedIP6] = @AllowedIP6, [AllowedIP7] = @AllowedIP7, [AllowedIP8] = @AllowedIP8, [AllowedIP9] = @AllowedIP9, [AllowedIP10] = @AllowedIP10, [WindowsID] = @WindowsID, [WindowsPwd] = @WindowsPwd, [SBRetryCycle] = @SBRetryCycle, [SBRetryCount] = @SBRetryCount, [SBUseAutoRemoveFile] = @SBUseAutoRemoveFile, [SBAutoRemoveDay] = @SBAutoRemoveDay, [SRBFileSize] = @SRBFileSize, [SRBMinFreeSpace] = @SRBMinFreeSpace, [SRBUseAutoRemoveFile] = @SRBUseAutoRemoveFile, [SRBAutoRemoveDay] = @SRBAutoRemoveDay, [SRBUseOverwrite] = @SRBUseOverwrite, [SRBRetryCycle] = @SRBRetryCycle, [UseSysRestart] = @UseSysRestart, [SysRestartDuration] = @SysRestartDuration, [SysRestartTime] = @SysRestartTime, [NTPSetMode] = @NTPSetMode, [NTPServerAddr] = @NTPServerAddr, [NTPUseSchedule] = @NTPUseSchedule, [NTPCycle] = @NTPCycle, [HTTPPort] = @HTTPPort, [RTSPPort] = @RTSPPort, [RemovedAllocateDisk] = @RemovedAllocateDisk, [UseRecoverRec] = @UseRecoverRec
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateDevice (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @VendorName VARCHAR(50), @ModelName VARCHAR(50), @Version VARCHAR(128), @AddressType INTEGER, @MACAddress VARCHAR(17), @Address VARCHAR(128), @DevicePort INTEGER, @HTTPPort INTEGER, @UserID VARCHAR(50), @Password VARCHAR(50), @Enc INTEGER, @DDNSID VARCHAR(20), @DisplayName VARCHAR(50), @ProtocolType INTEGER) AS
UPDATE [Device] SET [OID] = @OID, [UnitCap] = @UnitCap, [VendorName] = @VendorName, [ModelName] = @ModelName, [Version] = @Version, [AddressType] = @AddressType, [MACAddress] = @MACAddress, [Address] = @Address, [DevicePort] = @DevicePort, [HTTPPort] = @HTTPPort, [UserID] = @UserID, [Password] = @Password, [Enc] = @Enc, [DDNSID] = @DDNSID, [DisplayName] = @DisplayName, [ProtocolType] = @ProtocolType
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateCamera (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @PtzCap INTEGER, @PlayCap INTEGER, @SpeedCap INTEGER, @SpeedSlowCap INTEGER, @VideoOn INTEGER, @AudioOn INTEGER, @CovertOn INTEGER, @ScheduleUID INTEGER, @RecType INTEGER, @MotionPreRecTime INTEGER, @MotionPostRecTime INTEGER, @AlarmPreRecTime INTEGER, @AlarmPostRecTime INTEGER, @VlossPreRecTime INTEGER, @IVPreRecTime INTEGER, @IVPostRecTime INTEGER, @EventDuration INTEGER, @VideoSourceCount INTEGER, @LiveVideoSource INTEGER, @RecordVideoSource INTEGER, @LiveVideoSourceUID INTEGER, @RecordVideoSourceUID INTEGER, @NormalCamResolution INTEGER, @NormalCamQuality INTEGER, @NormalCamFrameRate INTEGER, @ResolutionCap VARCHAR, @FrameRateCap VARCHAR, @QualityCap VARCHAR, @NormalRecFPS INTEGER, @NormalRecFrameType INTEGER, @EventRecFPS INTEGER, @EventRecFrameType INTEGER, @NormalMaxRecFPS INTEGER, @NormalMaxRecFrameType INTEGER, @EventMaxRecFPS INTEGER, @EventMaxRecFrameType INTEGER, @Disk INTEGER, @IsActivation INTEGER, @ActivationIndex INTEGER, @ScheduleRemoteBackupUID INTEGER, @RemoteOID VARCHAR(20), @RemoteName VARCHAR(64), @RemoteModel VARCHAR(50), @LiveVideoSource2 INTEGER, @LiveVideoSource2UID INTEGER, @AutoRemoveDay INTEGER, @AudioRecOn INTEGER, @AudioPreRecTime INTEGER, @AudioPostRecTime INTEGER, @RemovedScheduleUID INTEGER, @RemovedRecDisk INTEGER) AS
UPDATE [Camera] SET [OID] = @OID, [UnitCap] = @UnitCap, [PtzCap] = @PtzCap, [PlayCap] = @PlayCap, [SpeedCap] = @SpeedCap, [SpeedSlowCap] = @SpeedSlowCap, [VideoOn] = @VideoOn, [AudioOn] = @AudioOn, [CovertOn] = @CovertOn, [ScheduleUID] = @ScheduleUID, [RecType] = @RecType, [MotionPreRecTime] = @MotionPreRecTime, [MotionPostRecTime] = @MotionPostRecTime, [AlarmPreRecTime] = @AlarmPreRecTime, [AlarmPostRecTime] = @AlarmPostRecTime, [VlossPreRecTime] = @VlossPreRecTime, [IVPreRecTime] = @IVPreRecTime, [IVPostRecTime] = @IVPostRecTime, [EventDuration] = @EventDuration, [VideoSourceCount] = @VideoSourceCount, [LiveVideoSource] = @LiveVideoSource, [RecordVideoSource] = @RecordVideoSource, [LiveVideoSourceUID] = @LiveVideoSourceUID, [RecordVideoSourceUID] = @RecordVideoSourceUID, [NormalCamResolution] = @NormalCamResolution, [NormalCamQuality] = @NormalCamQuality, [NormalCamFrameRate] = @NormalCamFrameRate, [ResolutionCap] = @ResolutionCap, [FrameRateCap] = @FrameRateCap, [QualityCap] = @QualityCap, [NormalRecFPS] = @NormalRecFPS, [NormalRecFrameType] = @NormalRecFrameType, [EventRecFPS] = @EventRecFPS, [EventRecFrameType] = @EventRecFrameType, [NormalMaxRecFPS] = @NormalMaxRecFPS, [NormalMaxRecFrameType] = @NormalMaxRecFrameType, [EventMaxRecFPS] = @EventMaxRecFPS, [EventMaxRecFrameType] = @EventMaxRecFrameType, [Disk] = @Disk, [IsActivation] = @IsActivation, [ActivationIndex] = @ActivationIndex, [ScheduleRemoteBackupUID] = @ScheduleRemoteBackupUID, [RemoteOID] = @RemoteOID, [RemoteName] = @RemoteName, [RemoteModel] = @RemoteModel, [LiveVideoSource2] = @LiveVideoSource2, [LiveVideoSource2UID] = @LiveVideoSource2UID, [AutoRemoveDay] = @AutoRemoveDay, [AudioRecOn] = @AudioRecOn, [AudioPreRecTime] = @AudioPreRecTime, [AudioPostRecTime] = @AudioPostRecTime, [RemovedScheduleUID] = @RemovedScheduleUID, [RemovedRecDisk] = @RemovedRecDisk
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateAlarmIn (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @Preset INTEGER) AS
UPDATE [AlarmIn] SET [OID] = @OID, [UnitCap] = @UnitCap, [Preset] = @Preset
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateAlarmOut (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @EventStatus INTEGER, @IsActivation INTEGER, @ActivationIndex INTEGER) AS
UPDATE [AlarmOut] SET [OID] = @OID, [UnitCap] = @UnitCap, [EventStatus] = @EventStatus, [IsActivation] = @IsActivation, [ActivationIndex] = @ActivationIndex
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateVideo (@UID INTEGER, @OID VARCHAR(20), @UnitCap INTEGER, @ResolutionCap INTEGER, @FrameRateCap INTEGER, @QualityCap INTEGER, @ProfileToken VARCHAR(64)) AS
UPDATE [Video] SET [OID] = @OID, [UnitCap] = @UnitCap, [ResolutionCap] = @ResolutionCap, [FrameRateCap] = @FrameRateCap, [QualityCap] = @QualityCap, [ProfileToken] = @ProfileToken
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateUser (@UID INTEGER, @Password VARCHAR(32), @Phone VARCHAR(32), @Email VARCHAR(64), @FuncPermission INTEGER) AS
UPDATE [User] SET [Password] = @Password, [Phone] = @Phone, [Email] = @Email, [FuncPermission] = @FuncPermission
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateHoliday (@UID INTEGER, @Date DATETIME, @CycleType INTEGER, @CycleCount INTEGER, @RangeStart DATETIME, @RangeType INTEGER, @RangeCount INTEGER, @RangeEnd DATETIME) AS
UPDATE [Holiday] SET [Date] = @Date, [CycleType] = @CycleType, [CycleCount] = @CycleCount, [RangeStart] = @RangeStart, [RangeType] = @RangeType, [RangeCount] = @RangeCount, [RangeEnd] = @RangeEnd
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateEmail (@UID INTEGER, @Subject VARCHAR(128), @SenderName VARCHAR(64), @SenderAddr VARCHAR(64), @SenderServer VARCHAR(128), @UserAthentication INTEGER, @SenderID VARCHAR(32), @SenderPwd VARCHAR(32), @SMTPPort INTEGER, @UseSSL INTEGER) AS
UPDATE [Email] SET [Subject] = @Subject, [SenderName] = @SenderName, [SenderAddr] = @SenderAddr, [SenderServer] = @SenderServer, [UserAthentication] = @UserAthentication, [SenderID] = @SenderID, [SenderPwd] = @SenderPwd, [SMTPPort] = @SMTPPort, [UseSSL] = @UseSSL
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateBackupSchedule (@UID INTEGER, @CycleType INTEGER, @BackupDayOfWeek INTEGER, @BackupTime DATETIME, @RangeStartDayOfWeek INTEGER, @RangeStartTime DATETIME, @RangeEndDayOfWeek INTEGER, @RangeEndTime DATETIME, @ServerType INTEGER, @NASID VARCHAR(32), @NASPassword VARCHAR(32), @Path VARCHAR(128), @DrivePath VARCHAR(128), @ProgressType INTEGER) AS
UPDATE [BackupSchedule] SET [CycleType] = @CycleType, [BackupDayOfWeek] = @BackupDayOfWeek, [BackupTime] = @BackupTime, [RangeStartDayOfWeek] = @RangeStartDayOfWeek, [RangeStartTime] = @RangeStartTime, [RangeEndDayOfWeek] = @RangeEndDayOfWeek, [RangeEndTime] = @RangeEndTime, [ServerType] = @ServerType, [NASID] = @NASID, [NASPassword] = @NASPassword, [Path] = @Path, [DrivePath] = @DrivePath, [ProgressType] = @ProgressType
WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateStorageDisk (@StorageUID INTEGER, @Name VARCHAR(64), @DiskStatus INTEGER, @FormatStatus INTEGER) AS
UPDATE [StorageDisk] SET [DiskStatus] = @DiskStatus, [FormatStatus] = @FormatStatus
WHERE [StorageUID] = @StorageUID AND [Name] = @Name;
CREATE PROCEDURE spUpdateScheduleRemoteBackup (@UID INTEGER, @CycleType INTEGER, @StartBackupDayOfWeek INTEGER, @StartBackupTime DATETIME, @BackupDuration INTEGER, @BackupTargetData INTEGER, @Drive INTEGER, @BackupType INTEGER) AS
UPDATE [ScheduleRemoteBackup] SET [CycleType] = @CycleType, [StartBackupDayOfWeek] = @StartBackupDayOfWeek, [StartBackupTime] = @StartBackupTime, [BackupDuration] = @BackupDuration, [BackupTargetData] = @BackupTargetData, [Drive] = @Drive, [BackupType] = @BackupType
WHERE [UID] = @UID;
-- A schedule record holds only its UID: its name is in Unit and its lines in ScheduleLine.
CREATE PROCEDURE spUpdateSchedule (@UID INTEGER) AS
UPDATE [ScheduleRecord] SET [UID] = @UID WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateWindowsLogon (@UID INTEGER, @WindowsID VARCHAR(32), @WindowsPwd VARCHAR(32)) AS
UPDATE [StorageServer] SET [WindowsID] = @WindowsID, [WindowsPwd] = @WindowsPwd WHERE [UID] = @UID;
CREATE PROCEDURE spUpdateWindowsLogonToWL (@StorageUID INTEGER, @ID VARCHAR(32), @PWD VARCHAR(32)) AS
UPDATE [WindowsLogon] SET [ID] = @ID, [PWD] = @PWD WHERE [StorageUID] = @StorageUID;

-- ---------------------------------------------------------------- saved queries: delete
CREATE PROCEDURE spDeleteLogWithDuration (@DurationDate DATETIME) AS
DELETE FROM [Log] WHERE [Time] < @DurationDate;
CREATE PROCEDURE spDeleteLogSearch (@StartTime DATETIME, @EndTime DATETIME, @Type01 INTEGER, @Type02 INTEGER, @Type03 INTEGER, @Type04 INTEGER, @Type05 INTEGER, @Type06 INTEGER, @Type07 INTEGER, @Type08 INTEGER, @Type09 INTEGER, @Type10 INTEGER, @Type11 INTEGER, @Type12 INTEGER, @Type13 INTEGER, @Type14 INTEGER, @Type15 INTEGER, @Type16 INTEGER, @Type17 INTEGER, @Type18 INTEGER, @Type19 INTEGER, @Type20 INTEGER, @Type21 INTEGER, @Type22 INTEGER, @Type23 INTEGER, @Type25 INTEGER, @Type26 INTEGER, @Type27 INTEGER, @Type28 INTEGER, @Type24 INTEGER) AS
DELETE FROM [Log]
WHERE [Time] BETWEEN @StartTime AND @EndTime
  AND [Type] IN (@Type01, @Type02, @Type03, @Type04, @Type05, @Type06, @Type07, @Type08, @Type09, @Type10, @Type11, @Type12, @Type13, @Type14, @Type15, @Type16, @Type17, @Type18, @Type19, @Type20, @Type21, @Type22, @Type23, @Type25, @Type26, @Type27, @Type28, @Type24);
-- A Jet saved query is one statement: the detail rows of a unit are deleted by the callers' own statements.
CREATE PROCEDURE spDeleteAll AS
DELETE FROM [Unit];
CREATE PROCEDURE spDeleteUnitWithUID (@UID INTEGER) AS
DELETE FROM [Unit] WHERE [UID] = @UID;
CREATE PROCEDURE spDeleteUnitWithStatus (@Status INTEGER) AS
DELETE FROM [Unit] WHERE [Status] = @Status;
CREATE PROCEDURE spDeleteUserGroupWithUserUID (@USERUID INTEGER) AS
DELETE FROM [UserGroupSite] WHERE [UserGroupUID] = @USERUID;
CREATE PROCEDURE spDeleteUserGroupWithSiteUID (@SITEUID INTEGER) AS
DELETE FROM [UserGroupSite] WHERE [SiteUID] = @SITEUID;

-- ---------------------------------------------------------------- rows the servers expect on first start
-- The roots, the default administrator group and user and the alert sounds are written by OLEDBAdapter.Initialize
-- when the database file is created. Here: the master server (UID 8) and the local storage server
-- (DEF_NETWORK.LOCAL_STORAGE_UID 9) with the DEF_NETWORK default ports, and the storage's Windows logon row.
INSERT INTO [Unit] ([UID], [Type], [DepthP], [DepthL], [ParentPID], [ParentLID], [Name], [Status], [Description]) VALUES (8, 15, 1, 1, 1, 1, 'Master', 0, 'Master server');
INSERT INTO [MasterServer] ([UID], [RemotePort], [ControlPort], [IPAddress1]) VALUES (8, 4508, 4505, '127.0.0.1');
INSERT INTO [Unit] ([UID], [Type], [DepthP], [DepthL], [ParentPID], [ParentLID], [Name], [Status], [Description]) VALUES (9, 16, 2, 2, 8, 8, 'Storage', 0, 'Local storage server');
INSERT INTO [StorageServer] ([UID], [RemotePort], [ControlPort], [MediaPort], [MaxUserCount], [MulticastAddr], [MulticastPort], [MulticastTTL], [HTTPPort], [RTSPPort], [NetCfgIPAddress1]) VALUES (9, 4508, 4506, 4507, 10, '224.0.0.1', 4504, 3, 80, 1554, '127.0.0.1');
INSERT INTO [WindowsLogon] ([StorageUID], [ID], [PWD], [OrgID], [OrgPWD]) VALUES (9, '', '', '', '');
