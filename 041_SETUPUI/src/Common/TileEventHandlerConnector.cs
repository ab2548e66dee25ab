/*
 * Tile command codes numbered 0 to 11, and a handler signature that passes the sender, one command
 * and an object argument.
 */
namespace SETUP_UI.Common
{
    public enum TILE_CMD
    {
        DROP = 0,
        DRAG = 1,
        DELETE = 2,
        GOTO1X = 3,
        AREAZOOM_START = 4,
        AREAZOOM_STOP = 5,
        POWERPTZ_START = 6,
        POWERPTZ_STOP = 7,
        AREAZOOM_MODE_START = 8,
        AREAZOOM_MODE_STOP = 9,
        EVENTCONFIRM = 10,
        SEARCH_COMPLETE = 11,
    }

    public delegate void TileExecuted(object sender, TILE_CMD cmd, object arg);
}
