/*
 * Two int enums name PTZ actions and PTZ commands. Each ends with an alias member that reuses an
 * existing value, so the two names are one value to the runtime: ToString may print either name.
 */
namespace CommonLib.Control
{
    public enum PTZ_ACTION
    {
        NONE = 0,
        UP = 1,
        DOWN = 2,
        LEFT = 3,
        RIGHT = 4,
        UP_LEFT = 5,
        /// <summary>
        /// CANCEL takes 6 between the diagonals, so the direction values are not one contiguous run
        /// from 1 to 9.
        /// </summary>
        CANCEL = 6,
        UP_RIGHT = 7,
        DOWN_LEFT = 8,
        DOWN_RIGHT = 9,
        ZOOM_IN = 10,
        ZOOM_OUT = 11,
        FOCUS_NEAR = 12,
        FOCUS_FAR = 13,
        FOCUS_STOP = 14,
        IRIS_OPEN = 15,
        IRIS_CLOSE = 16,
        FREE_MOVE = 17,
        SPEED_ZOOM_IN = 18,
        SPEED_ZOOM_OUT = 19,
        STOP = 20,
        ENTER = 21,
        ON = 22,
        OFF = 23,
        MOVE = 24,
        LIST_GET = 25,
        LIST_ADD = 26,
        LIST_DELETE = 27,
        LIST_DELETE_ALL = 28,
        /// <summary>
        /// Same value as MOVE (24), so one switch cannot have case labels for both names.
        /// </summary>
        PTZ_ACT_GOTO_PRESET_POS = MOVE      // 024 CheckAlarmPreset (with PTZ_CMD_PTZ_ACTION: go to a preset)
    }

    public enum PTZ_COMMAND
    {
        NONE = 0,
        MOVE_PTZ = 1,
        MOVE_PPTZ = 2,
        MENU = 3,
        PRESET = 4,
        AUTOPAN = 5,
        SCAN = 6,
        PATTERN = 7,
        AREA_ZOOM = 8,
        ZOOM_1x = 9,
        SWING = 10,
        TOUR = 11,
        AREA_ZOOM_ABS = 12,
        AUTORUN = 13,
        /// <summary>
        /// Same value as PRESET (4); a switch over PTZ_COMMAND can list only one of the two.
        /// </summary>
        PTZ_CMD_PTZ_ACTION = PRESET         // 024 CheckAlarmPreset
    }
}
