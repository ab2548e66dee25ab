/*
 * Handler signature taking the sender and a GroupSelectChangeEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void GroupSelectChangeEventHandler(object sender, GroupSelectChangeEventArg e);
}
