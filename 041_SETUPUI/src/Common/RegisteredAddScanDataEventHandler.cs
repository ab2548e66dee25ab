/*
 * Handler signature taking the sender and an AddScanDataEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void AddScanDataEventHandler(object sender, AddScanDataEventArg e);
}
