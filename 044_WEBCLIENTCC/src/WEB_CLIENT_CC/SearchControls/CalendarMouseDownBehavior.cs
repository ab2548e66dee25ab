/*
 * Attached to a calendar day element, this behavior stores the date the user presses. It then
 * enables the control box of the shared SearchCalendarDateState, sets IsSearchdata, and passes the
 * date to SelectedDateRecordSearchTime; the matching button release is marked handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Input;

namespace WEB_CLIENT_CC.SearchControls
{
    public class CalendarMouseDownBehavior : System.Windows.Interactivity.Behavior<UIElement>
    {
        public DateTime SelectedDatetime = new DateTime();

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonDown);
            AssociatedObject.MouseLeftButtonUp += new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            AssociatedObject.MouseLeftButtonDown -= new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonDown);
            AssociatedObject.MouseLeftButtonUp -= new MouseButtonEventHandler(AssociatedObject_MouseLeftButtonUp);
        }

        void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the release handled keeps it from bubbling to parent elements.
            e.Handled = true;
        }

        void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a Grid whose DataContext is a DateTime; anything else throws
            // InvalidCastException.
            Grid selectedDayGrid = (Grid)sender;
            DateTime selectedDate = (DateTime)selectedDayGrid.DataContext;
            this.SelectedDatetime = selectedDate;

            SearchCalendarDateState _state = SearchCalendarDateState.Instance();
            _state.DataCalendarControlBoxEnable(true);
            _state.IsSearchdata = true;
            _state.SelectedDateRecordSearchTime(selectedDate);
        }

        public string SelectedDate()
        {
            // Uses the current culture's short date pattern.
            return SelectedDatetime.ToShortDateString();
        }
    }
}
