/*
 * Takes the sender and the same SelectGridDataEventArg used by SelectGridDataEventHandler.
 */
namespace SETUP_UI.Common
{
    public delegate void SelectVideoDataEventHandler(object sender, SelectGridDataEventArg e);
}
