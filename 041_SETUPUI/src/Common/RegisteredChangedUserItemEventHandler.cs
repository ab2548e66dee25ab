/*
 * Handler signature taking the sender and a ChangedUserTreeItemEventArg.
 */
using Http;

namespace SETUP_UI.Common
{
    public delegate void ChangedUserTreeItemEventHanlder(object sender, ChangedUserTreeItemEventArg e);
}
