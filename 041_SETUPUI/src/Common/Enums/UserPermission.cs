/*
 * Permission bits for live, search, backup and setup areas, 0x1 to 0x4000, held together in one
 * [Flags] value; a user with live login and monitoring holds 0x1 | 0x2 = 0x3.
 */
using System;

namespace SETUP_UI.Common.Enums
{
    // user enums
    [Flags]
    public enum UserPermission
    {
        USER_PERMISSION_NONE = 0x0,
	    LIVE_LOGIN = 0x1,
	    LIVE_MONITORING = 0x2,
	    LIVE_PTZ = 0x4,
	    LIVE_COVERT = 0x8,
	    SEARCH_LOGIN = 0x10,
	    SEARCH_BACKUP = 0x20,
	    SEARCH_COVERT = 0x40,
	    BACKUP_MANUAL = 0x80,
	    SETUP_LOGIN = 0x100,
	    SETUP_HARDWARE = 0x200,
	    SETUP_RECORDING = 0x400,
	    SETUP_EVENT = 0x800,
	    SETUP_BACKUP = 0x1000,
	    SETUP_NETWORK = 0x2000,
	    SETUP_SYSTEM = 0x4000,
    }
    
}
