/*
 * Handler signature taking the sender and a ChangeButtonEnableEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangeButtonEnableEventHandler(object sender, ChangeButtonEnableEventArg e);
}
