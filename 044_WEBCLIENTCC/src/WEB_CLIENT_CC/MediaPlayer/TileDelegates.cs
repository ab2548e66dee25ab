/*
 * Declares the callback signatures a tile uses for clicks, double clicks, displayed frame time,
 * executed tile commands and area-zoom mode changes. The raising object is always the first
 * argument.
 */
namespace WEB_CLIENT_CC.MediaPlayer
{
    public delegate void TileDoubleClicked(object sender);

    public delegate void TileClicked(object sender);

    public delegate void TileTimeDisplayed(object sender, WEB_CLIENT_CC.GTileContainer.FrameTime time_t);

	public delegate void TileExecuted(object sender, WEB_CLIENT_CC.Structs.TILE_CMD cmd, object arg);

    public delegate void AreaZoomModeChange(object sender, WEB_CLIENT_CC.Structs.TILE_CMD cmd);
}
