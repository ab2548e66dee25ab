/*
 * Declares SelectGridChangeDataEventHandler, taking the sender and a SelectGridChangeDataEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SelectGridChangeDataEventHandler(object sender, SelectGridChangeDataEventArg e);
}
