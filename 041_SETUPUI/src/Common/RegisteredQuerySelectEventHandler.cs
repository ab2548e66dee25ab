/*
 * Handler signature taking the sender and a SelectGridDataEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SelectGridDataEventHandler(object sender, SelectGridDataEventArg e);



}
