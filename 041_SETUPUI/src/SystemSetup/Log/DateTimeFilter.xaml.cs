/*
 * Date and time range picker that keeps four dependency properties in step with two DatePickers
 * and two time up-down controls. Date picker values are clamped to the years 1980 through 2037
 * before being stored, and a cleared time box stores midnight on a fixed day. Dates and times are
 * held separately: the Get methods return the dates with the time part zeroed and the times as
 * stored, leaving the caller to combine them. Both dates start as the current moment when the
 * control loads.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using LangLib_SL;

namespace SETUP_UI.SystemSetup.Log
{
    public partial class DateTimeFilter : UserControl
    {
        /// <summary>
        /// Registered with no metadata, so there is no change callback or coercion; the year limits
        /// are applied only in the event handlers below.
        /// </summary>
        public static readonly DependencyProperty StartDateProperty = DependencyProperty.Register("StartDate", typeof(DateTime), typeof(DateTimeFilter), null);

        public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register("StartTime", typeof(DateTime), typeof(DateTimeFilter), null);

        public static readonly DependencyProperty EndDateProperty = DependencyProperty.Register("EndDate", typeof(DateTime), typeof(DateTimeFilter), null);

        public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register("EndTime", typeof(DateTime), typeof(DateTimeFilter), null);

        public DateTimeFilter()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(DateTimeFilter_Loaded);

            this.dp_StartTime.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dp_StartTime_SelectedDateChanged);

            this.dp_StartTime.LostFocus += new RoutedEventHandler(dp_StartTime_LostFocus);

            this.tud_StartTime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(tud_StartTime_ValueChanged);

            this.dp_EndTime.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(dp_EndTime_SelectedDateChanged);

            this.dp_EndTime.LostFocus += new RoutedEventHandler(dp_EndTime_LostFocus);

            this.tud_EndTime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(tud_EndTime_ValueChanged);

            // The calendars can only be browsed from 1980 to 2037, the same bounds the handlers
            // clamp typed dates to.
            this.dp_StartTime.DisplayDateStart = new DateTime(1980, 1, 1);

            this.dp_StartTime.DisplayDateEnd = new DateTime(2037, 12, 31);

            this.dp_EndTime.DisplayDateStart = new DateTime(1980, 1, 1);

            this.dp_EndTime.DisplayDateEnd = new DateTime(2037, 12, 31);

            // Hovering gives the time box keyboard focus without a click.
            this.tud_StartTime.MouseEnter += (o, e) => { this.tud_StartTime.Focus(); };

            this.tud_EndTime.MouseEnter += (o, e) => { this.tud_EndTime.Focus(); };

            SetLanguage();

        }

        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }

            set { SetValue(StartDateProperty, value); }

        }

        public DateTime StartTime
        {
            get { return (DateTime)GetValue(StartTimeProperty); }

            set { SetValue(StartTimeProperty, value); }

        }

        public DateTime EndDate
        {
            get { return (DateTime)GetValue(EndDateProperty); }

            set { SetValue(EndDateProperty, value); }
        }

        public DateTime EndTime
        {
            get { return (DateTime)GetValue(EndTimeProperty); }

            set { SetValue(EndTimeProperty, value); }

        }

        public void SetLanguage()
        {
            tb_StartTime.Text = MultilingualOperation.GetTransText("Start Time");

            tb_EndTime.Text = MultilingualOperation.GetTransText("End Time");
        }

        /// <summary>
        /// Builds a new DateTime from the year, month and day of StartDate at 00:00:00; for
        /// example, a StartDate at 14:22 becomes midnight of the same day.
        /// </summary>
        public DateTime GetStartdate()
        {
            DateTime current = this.StartDate;

            return new DateTime(current.Year, this.StartDate.Month, this.StartDate.Day, 0, 0, 0);
        }

        /// <summary>
        /// Returned as stored, date part included; after the box is cleared it is midnight on the
        /// fixed day set in tud_StartTime_ValueChanged.
        /// </summary>
        public DateTime GetStarttime()
        {
            return this.StartTime;
        }

        public DateTime GetEnddate()
        {
            DateTime current = this.EndDate;

            return new DateTime(current.Year, this.EndDate.Month, this.EndDate.Day, 0, 0, 0);
        }

        public DateTime GetEndtime()
        {
            return this.EndTime;
        }

        void DateTimeFilter_Loaded(object sender, RoutedEventArgs e)
        {
            // Both dates default to now, time of day included; GetStartdate and GetEnddate drop
            // the time part.
            this.StartDate = System.DateTime.Now;

            this.EndDate = System.DateTime.Now;
        }

        void tud_EndTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (this.tud_EndTime.Value != null)
            {
                EndTime = this.tud_EndTime.Value.Value;
            }
            else
            {
                // A cleared time box is stored as 00:00:00 on a fixed day, so callers that read
                // only the time get midnight.
                EndTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
            }
        }

        void tud_StartTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            if (this.tud_StartTime.Value != null)
            {
                StartTime = this.tud_StartTime.Value.Value;
            }
            else
            {
                StartTime = new DateTime(2000, 1, 1, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Runs when focus leaves the picker and only replaces out-of-range years; in-range values
        /// are stored by the SelectedDateChanged handler instead.
        /// </summary>
        void dp_StartTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.dp_StartTime.SelectedDate.HasValue)
            {
                return;
            }

            if (this.dp_StartTime.SelectedDate.Value.Year > 2037)
            {
                // Years after 2037 become the last day of 2037 and years before 1980 become the
                // first day of 1980; for example, a typed year 2040 stores a date in December
                // 2037.
                this.StartDate = new DateTime(2037, 12, 31, 12, 59, 59);
            }
            else if (this.dp_StartTime.SelectedDate.Value.Year < 1980)
            {
                this.StartDate = new DateTime(1980, 1, 1, 0, 0, 0);
            }
        }

        void dp_EndTime_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!this.dp_EndTime.SelectedDate.HasValue)
            {
                return;
            }

            if (this.dp_EndTime.SelectedDate.Value.Year > 2037)
            {
                this.EndDate = new DateTime(2037, 12, 31, 12, 59, 59);
            }
            else if (this.dp_EndTime.SelectedDate.Value.Year < 1980)
            {
                this.EndDate = new DateTime(1980, 1, 1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Every new selection is stored in EndDate, with the same 1980 to 2037 clamping as the
        /// LostFocus handler; clearing the picker leaves EndDate unchanged.
        /// </summary>
        void dp_EndTime_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.dp_EndTime.SelectedDate.HasValue)
            {
                return;
            }

            if (this.dp_EndTime.SelectedDate.Value.Year > 2037)
            {
                this.EndDate = new DateTime(2037, 12, 31, 12, 59, 59);
            }
            else if (this.dp_EndTime.SelectedDate.Value.Year < 1980)
            {
                this.EndDate = new DateTime(1980, 1, 1, 0, 0, 0);
            }
            else
            {
                this.EndDate = dp_EndTime.SelectedDate.Value;
            }
        }

        /// <summary>
        /// Mirrors the end-date handler for StartDate: clamped to 1980 through 2037, and a cleared
        /// picker leaves StartDate unchanged.
        /// </summary>
        void dp_StartTime_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.dp_StartTime.SelectedDate.HasValue)
            {
                return;
            }

            if (this.dp_StartTime.SelectedDate.Value.Year > 2037)
            {
                this.StartDate = new DateTime(2037, 12, 31, 12, 59, 59);
            }
            else if (this.dp_StartTime.SelectedDate.Value.Year < 1980)
            {
                this.StartDate = new DateTime(1980, 1, 1, 0, 0, 0);
            }
            else
            {
                StartDate = dp_StartTime.SelectedDate.Value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name, and does nothing when no handler is
        /// attached.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
