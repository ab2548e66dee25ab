/*
 * Handler signature taking the sender and an EmailNameCheckEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void EmailNameCheckEventHandler(object sender, EmailNameCheckEventArg e);
}
