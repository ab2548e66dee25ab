/*
 * Declares SelectGridChangeDataClearEventHandler, taking the sender and a
 * SelectGridChangeDataClearEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SelectGridChangeDataClearEventHandler(object sender, SelectGridChangeDataClearEventArg e);
}
