/*
 * Handler signature taking the sender and a DeleteUserInfoEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void DeleteUserInfoEventHandler(object sender, DeleteUserInfoEventArg e);
}
