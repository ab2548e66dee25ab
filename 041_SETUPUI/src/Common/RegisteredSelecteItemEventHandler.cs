/*
 * Handler signature taking the sender and a SelecteChangedGridItemsEventArg.
 */
namespace SETUP_UI.Common
{
    public delegate void SelecteChangedGridItemsEventHandler(object sender, SelecteChangedGridItemsEventArg e);
}
