/*
 * Handler signature taking the sender and a ChangedSchduleItemEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedSchduleItemEventHandler(object sender, ChangedSchduleItemEventArg e);
}
