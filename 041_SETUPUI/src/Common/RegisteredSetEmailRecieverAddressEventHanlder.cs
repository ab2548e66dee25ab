/*
 * Handler signature taking the sender and a SetEmailRecieverAddressEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SetEmailRecieverAddressEventHandler(object sender, SetEmailRecieverAddressEventArg e);
}
