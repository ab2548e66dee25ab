/*
 * Handler signature taking the sender and a ChangedAllItemEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedAllItemEventHandler(object sender, ChangedAllItemEventArg e);
}
