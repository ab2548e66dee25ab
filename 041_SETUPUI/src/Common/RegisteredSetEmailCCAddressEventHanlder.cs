/*
 * Handler signature taking the sender and a SetEmailCCAddressEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SetEmailCCAddressEventHanlder(object sender, SetEmailCCAddressEventArg e);
}
