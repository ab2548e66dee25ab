/*
 * Handler signature taking the sender and a ChangedUserPasswordEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedUserPasswordEventHandler(object sender, ChangedUserPasswordEventArg e);
}
