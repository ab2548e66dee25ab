/*
 * Handler signature that receives only the sender, with no event data.
 */
namespace SETUP_UI.Common
{
    public delegate void AutoDeviceScanRefreshEventHandler(object sender);
}
