/*
 * Declares a void handler type taking two objects, CloseSender then OpenSender, in that order.
 */
using System.Windows;

namespace SETUP_UI.SubTab
{
    public delegate void SelectionChanged(object CloseSender, object OpenSender);
}
