namespace SETUP_UI.Common.Enums
{
    /// <summary>
    /// Values are implicit positions, so the order matters wherever the number is stored or
    /// compared.
    /// </summary>
    public enum SetupObjectType
    {
        /// <summary>
        /// Inserting a member anywhere before the end renumbers every later type and breaks
        /// matching against existing values.
        /// </summary>
        BackupSchedule_type,		// Backup Schedule
	    BackupNetwrok_type,		    // Backup Network
	    CameraRecEventInfo_type,	// Camera RecEventInfo
	    CameraInfoChangeAv_type,	// Camera Info Change Audio And Video
	    CameraInfoChange_type,		// Camera Info Change
	    CameraRecCameraInfo_type,	// Camera Recording Event
	    CameraActivation_type,		// Camera Activation
	    CameraDiskInfo_type,		// Camera Disk Info
	    CameraRecCommonInfo_type, 	// Camera Recording Common Info
	    DeviceInfo_type,			// Device Info
	    DeviceRegister_type,		// Device Register
	    DiskInfo_type,				// Disk Info
	    NvrInfoChange_type,			// NVR Info Change
	    NvrRegister_type,			// NVR Register
	    NtpClient_type,				// NTP Client Setting
	    RecordingSchedule_type,		// Recoring Schedule Setting
	    SystemSetting_type,			// Systemt Setting
	    SystemLog_type,				// System Log
	    UserInfo_type,				// User Info
	    UserGroupInfo_type,			// User Group Info
	    /// <summary>
	    /// Schedule_type is the backup schedule info type; RecordingSchedule_type is the separate
	    /// recording schedule type.
	    /// </summary>
	    Schedule_type,				// Backup Schedule Info
	    Holiday_type,				// Holiday   
	    SoundEvent_type,			// Sound Event
	    NetworkSetting_type,		// Network Info
	    DDNS_type,					// DDNS Info
	    EmailInfo_type,				// Email Info
	    Emailcc_type,				// Email cc Info
	    Emailto_type,				// Email to Info
	    /// <summary>
	    /// This member has no description comment.
	    /// </summary>
	    PresetInfo_type,
	    EventCameraInfo_type, 		// Event Camera Info
	    CameraEvent_type,			// Camera Event
	    CameraAlarmInfo_type,		// Camera Alarm Info
    }
}
