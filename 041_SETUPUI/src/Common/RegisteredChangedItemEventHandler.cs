/*
 * Declares ChangedGroupItemEventHanlder, taking the sender and a ChangedGroupItemEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedGroupItemEventHanlder(object sender, ChangedGroupItemEventArg e);
}
