/*
 * Handler signature taking the sender and a SetDataGridSourceEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SetDataGridSourceEventHandler(object sender, SetDataGridSourceEventArg e);
}
