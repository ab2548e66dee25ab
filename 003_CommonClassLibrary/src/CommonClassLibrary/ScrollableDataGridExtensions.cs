/*
 * Extension methods that attach mouse-wheel scrolling to ScrollableDataGrid and ScrollableListBox
 * through MouseWheelSupport, optionally with a parent ScrollViewer. A grid scrolls vertically in
 * large or small automation increments. A list box moves its inner ScrollViewer by wheel delta
 * times a pixel amount, clamped to its scrollable range. Each handler that scrolls marks the
 * browser wheel event as handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;

using Microsoft.Windows.Controls;

namespace CommonClassLibrary
{
    public enum MouseWheelAssociationMode
    {
        OnHover,

        OnFocus
    }

    public enum ScrollableListBoxScrollAmount
    {
        /// <summary>
        /// The ScrollableListBox will scroll at max amount on vertical direction.
        /// </summary>
        Large,
        /// <summary>
        /// The ScrollableListBox will scroll at min amount on vertical direction.
        /// </summary>
        Small
    }

    /// <summary>
    /// Every overload funnels into one of two worker methods that take a parent ScrollViewer, which
    /// may be null; the shorter overloads pass null and either Large or 20.0.
    /// </summary>
    public static class ExtendedMouseWheelSupport
    {
        /// <summary>
        /// A default amount to scroll when using <see cref="ScrollableListBox"/>.
        /// </summary>
        private const double DEFAULT_LISTBOX_SCROLL_AMOUNT = 20.0;

        /// <summary>
        /// Use large amount when using <see cref="DataGrid"/>.
        /// </summary>
        private const ScrollableListBoxScrollAmount DEFAULT_DATAGRID_SCROLL_AMOUNT = ScrollableListBoxScrollAmount.Large;


        #region static DataGrid AddMouseWheelSupport

        public static ScrollableDataGrid AddMouseWheelSupport(this ScrollableDataGrid scrollViewer)
        {
            return AddMouseWheelSupport(null, scrollViewer, ScrollableListBoxScrollAmount.Large);
        }

        public static ScrollableDataGrid AddMouseWheelSupport(this ScrollableDataGrid scrollViewer, ScrollableListBoxScrollAmount scrollAmount)
        {
            return AddMouseWheelSupport(null, scrollViewer, scrollAmount);
            
        }

        /// <summary>
        /// Unlike the other overloads, this one returns nothing, so it cannot be chained.
        /// </summary>
        public static void AddMouseWheelSupport(this ScrollViewer parentScrollViewer, ScrollableDataGrid childDataGrid)
        {
            AddMouseWheelSupport(parentScrollViewer, childDataGrid, ScrollableListBoxScrollAmount.Large);
        }

        /// <summary>
        /// Each call creates a new MouseWheelSupport and subscribes another handler to it.
        /// </summary>
        public static ScrollableDataGrid AddMouseWheelSupport(this ScrollViewer parentScrollViewer, ScrollableDataGrid childDataGrid, ScrollableListBoxScrollAmount scrollAmount)
        {
            MouseWheelSupport support = new MouseWheelSupport(childDataGrid, parentScrollViewer);
            support.MouseWheelMoved += (source, eventArgs) =>
            {
                double change = eventArgs.WheelDelta;
                // Only the sign of the delta matters here: a negative delta scrolls down by one
                // increment, and zero or positive scrolls up. The horizontal argument is always
                // NoAmount.
                if (change < 0)
                {
                    childDataGrid.ScrollProvider.Scroll(System.Windows.Automation.ScrollAmount.NoAmount, scrollAmount == ScrollableListBoxScrollAmount.Large ? System.Windows.Automation.ScrollAmount.LargeIncrement : System.Windows.Automation.ScrollAmount.SmallIncrement);
                }
                else
                {
                    childDataGrid.ScrollProvider.Scroll(System.Windows.Automation.ScrollAmount.NoAmount, scrollAmount == ScrollableListBoxScrollAmount.Large ? System.Windows.Automation.ScrollAmount.LargeDecrement : System.Windows.Automation.ScrollAmount.SmallDecrement);
                }

                eventArgs.BrowserEventHandled = true;
            };

            return childDataGrid;
        }
        #endregion

        #region static ListBox AddMouseWheelSupport

        /// <summary>
        /// With no amount given, each unit of wheel delta scrolls 20.0 offset units.
        /// </summary>
        public static ScrollableListBox AddMouseWheelSupport(this ScrollableListBox listbox)
        {
            return AddMouseWheelSupport(null, listbox, DEFAULT_LISTBOX_SCROLL_AMOUNT);
        }

        public static ScrollableListBox AddMouseWheelSupport(this ScrollableListBox listbox, double scrollAmount)
        {
            return AddMouseWheelSupport(null, listbox, scrollAmount);
        }

        public static void AddMouseWheelSupport(this ScrollViewer parentScrollViewer, ScrollableListBox childListBox)
        {
            AddMouseWheelSupport(parentScrollViewer, childListBox, DEFAULT_LISTBOX_SCROLL_AMOUNT);
        }

        public static ScrollableListBox AddMouseWheelSupport(this ScrollViewer parentScrollViewer, ScrollableListBox childListBox, double scrollAmount)
        {
            MouseWheelSupport support = new MouseWheelSupport(childListBox, parentScrollViewer);
            support.MouseWheelMoved += (source, eventArgs) =>
            {
                // If the list box has no inner ScrollViewer, the handler returns before setting
                // BrowserEventHandled, so the event is left unhandled.
                var internalScrollViewer = childListBox.ScrollViewer;

                if (internalScrollViewer == null)
                    return;

                double change = eventArgs.WheelDelta;
                change *= scrollAmount;

                // Subtracting makes a positive delta move up. For example, delta 1 × 20 at offset
                // 100 gives 80, and delta -3 × 20 gives 160.
                double scrollTo = internalScrollViewer.VerticalOffset - change;

                // Clamps to [0, ScrollableHeight]: with ScrollableHeight 150, the 160 above
                // becomes 150, and a negative target becomes 0.
                if (scrollTo > internalScrollViewer.ScrollableHeight)
                    scrollTo = internalScrollViewer.ScrollableHeight;
                else if (scrollTo < 0)
                    scrollTo = 0;

                internalScrollViewer.ScrollToVerticalOffset(scrollTo);
                eventArgs.BrowserEventHandled = true;
            };

            return childListBox;
        }
        #endregion
    }
}
