/*
 * Handler signature taking the sender and a TILE_CMD value.
 */
namespace SETUP_UI.Common
{
    public delegate void AreaZoomModeChange(object sender, TILE_CMD cmd);
}
