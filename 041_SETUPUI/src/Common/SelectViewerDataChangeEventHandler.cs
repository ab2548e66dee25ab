/*
 * Takes the sender and the SelectGridChangeDataEventArg shared with
 * SelectGridChangeDataEventHandler.
 */
namespace SETUP_UI.Common
{
    public delegate void SelectCameraChangeDataEventHandler(object sender, SelectGridChangeDataEventArg e);
}
