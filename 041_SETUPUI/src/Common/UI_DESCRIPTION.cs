/*
 * Numbered status codes from Default at 0 to NTPAddressError at 44, with every value distinct and
 * set explicitly, so reordering the lines does not renumber them. The underlying type is int, so
 * casting any number outside 0 to 44 gives a value with no name here. Codes 1 to 41 and 44 name
 * failure conditions, while 42 and 43 name service start and stop.
 */
namespace SETUP_UI.Common
{
    public enum UI_DESCRIPTION
    {
        Default = 0,
	    ConnectionNotEstablished = 1,
	    ConnectionForciblyClosed = 2,
	    UserNotFound = 3,
	    PasswordInvalid = 4,
	    UserCountExceeded = 5,
	    UserAlreadyConnected = 6,
	    NoUserPermissions = 7,
	    AddressNotIncluded = 8,
	    VersionMismatch = 9,
	    InvalidLicense = 10,
	    FailedToSend = 11,
	    FailedToReceive = 12,
	    ObjectNotExist = 13,
	    NotConnected = 14,
	    NetworkError = 15,
	    ParameterInvalid = 16,
	    DeviceModelMismatch = 17,
	    MacMismatch = 18,
	    DuplicateAddressesNotAllowed = 19,
	    DuplicateNamesNotAllowed = 20,
	    DuplicateItemEncountered = 21,
	    DBError = 22,
	    DDNSConnectionRefused = 23,
	    UnauthorizedUserAccount = 24,
	    BannedUserAccount = 25,
	    WindowsLogonFailed = 26,
	    DeviceFull = 27,
	    UserGroupFull = 28,
	    UserFull = 29,
	    MediaFull = 30,
	    NoAllocatedDisks = 31,
	    RecordingTimeTooShort = 32,
	    NotEnoughDiskSpace = 33,
	    UseSystemRestart = 34,
	    InvalidFile = 35,
	    RequestDenied = 36,
	    SocketFull = 37,
	    ServiceUnavailable = 38,
	    MinDiskSpaceInsufficient = 39,
	    DiskNoMoreFreeSpace = 40,
	    InvalidPacket = 41,

	    ServiceStart = 42,
	    ServiceStop = 43,
	    NTPAddressError = 44,
    }
}
