/*
 * Holds a start and an end, each split into a date and a time, as four dependency properties that
 * outer code can bind to or read. The constructor sets both dates to today and both times to the
 * default DateTime. It then wires the two date pickers and two time spinners so that each new
 * non-null value is copied into its matching property. No order between start and end is checked
 * here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SETUP_UI.BackUp.Manual
{
    public partial class TimeRange : UserControl
    {
        /// <summary>
        /// Registered with null metadata, so each property defaults to default(DateTime) and runs
        /// no change callback.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register("StartDate", typeof(DateTime), typeof(BackUp.Manual.TimeRange), null);
        public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register("StartTime", typeof(DateTime), typeof(BackUp.Manual.TimeRange), null);

        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register("EndDate", typeof(DateTime), typeof(BackUp.Manual.TimeRange), null);
        public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register("EndTime", typeof(DateTime), typeof(BackUp.Manual.TimeRange), null);

        public TimeRange()
        {
            InitializeComponent();
            // DateTime.Today is midnight of the current day, so only the date part carries
            // information.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            // new DateTime() equals DateTime.MinValue, whose time of day is midnight.
            StartTime = new DateTime();
            EndTime = new DateTime();

            // Each of the four handlers copies one control's value into its property. A cleared
            // control (null) leaves the last value in place.
            dp_StartDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dp_StartDate_SelectedDateChanged);
            tud_StartTime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(tud_StartTime_ValueChanged);

            dp_EndDate.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dp_EndDate_SelectedDateChanged);
            tud_EndTime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(tud_EndTime_ValueChanged);

            // Both spinners share one handler, which finds the spinner through sender.
            tud_StartTime.MouseEnter += new System.Windows.Input.MouseEventHandler(MouseEnter);
            tud_EndTime.MouseEnter += new MouseEventHandler(MouseEnter);
        }



        /// <summary>
        /// Gives keyboard focus to the hovered spinner, so typing reaches it without a click.
        /// Senders other than TimeUpDown are ignored.
        /// </summary>
        void MouseEnter(object sender, MouseEventArgs e)
        {
            var tud = sender as TimeUpDown;
            if (tud != null)
            {
                tud.Focus();
            }
        }




        /// <summary>
        /// This is a CLR wrapper. Bindings and styles set the dependency property directly and
        /// bypass this setter.
        /// </summary>
        public DateTime StartDate
        {
            set
            {
                SetValue(StartDateProperty, value);
            }

            get
            {
                return (DateTime)GetValue(StartDateProperty);
            }
        }

        public DateTime StartTime
        {
            set
            {
                SetValue(StartTimeProperty, value);
            }

            get
            {
                return (DateTime)GetValue(StartTimeProperty);
            }
        }

        public DateTime EndDate
        {
            set
            {
                SetValue(EndDateProperty, value);
            }

            get
            {
                return (DateTime)GetValue(EndDateProperty);
            }
        }

        public DateTime EndTime
        {
            set
            {
                SetValue(EndTimeProperty, value);
            }

            get
            {
                return (DateTime)GetValue(EndTimeProperty);
            }
        }

        void tud_EndTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            // This reads the spinner's own Value rather than e.NewValue. Both hold the same value
            // when the event fires.
            if (tud_EndTime.Value.HasValue)
                EndTime = tud_EndTime.Value.Value;
        }

        void tud_StartTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (tud_StartTime.Value.HasValue)
                StartTime = tud_StartTime.Value.Value;
        }

        void dp_EndDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dp_EndDate.SelectedDate.HasValue)
                EndDate = dp_EndDate.SelectedDate.Value;
        }

        void dp_StartDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dp_StartDate.SelectedDate.HasValue)
                StartDate = dp_StartDate.SelectedDate.Value;
        }


    }
}
