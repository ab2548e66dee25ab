/*
 * Handler signature taking the sender and a ChangedEmailSelectItemEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void ChangedEmailSelectItemEventHandler(object sender, ChangedEmailSelectItemEventArg e);
}
