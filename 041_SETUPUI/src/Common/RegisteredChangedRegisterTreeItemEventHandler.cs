/*
 * Handler signature taking the sender and a ChangedRegisterTreeItemEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedRegisterTreeItemEventHanlder(object sender, ChangedRegisterTreeItemEventArg e);
}
