/*
 * Keeps a DisplayDateTime dependency property in step with two up-down controls, one for the year
 * and one for the month. SetDisplayTime pushes a year and month into the controls. The
 * ValueChanged handlers then rebuild DisplayDateTime from the controls and the current day. A day
 * past the new month's end is clamped to that month's last day. The month handler also wraps month
 * 13 into January of the next year and month 0 into December of the previous year.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System;

namespace SETUP_UI.RecordingSetup.Schedule
{
    public partial class NumericUpDownCalendar : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Registered without metadata, so until it is first set it holds the DateTime default,
        /// whose Day is 1.
        /// </summary>
        public static readonly DependencyProperty DisplayDateTimeProperty = DependencyProperty.Register("DisplayDateTime", typeof(DateTime), typeof(NumericUpDownCalendar), null);

        public NumericUpDownCalendar()
        {
            InitializeComponent();
            nudYear.ValueChanged += new RoutedPropertyChangedEventHandler<double>(nudYear_ValueChanged);
            nudMonth.ValueChanged += new RoutedPropertyChangedEventHandler<double>(nudMonth_ValueChanged);
        }

        /// <summary>
        /// Only year and month are set here; the day stays the one already in DisplayDateTime, and
        /// the ValueChanged handlers recompute the date.
        /// </summary>
        public void SetDisplayTime(DateTime dt)
        {
            nudYear.Value = dt.Year;
            nudMonth.Value = dt.Month;
        }

        private void nudMonth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int year = (int)nudYear.Value;
            int month = (int)nudMonth.Value;

            // Writing the wrapped values back to the controls can raise ValueChanged again; the
            // year is clamped to the control's range first.
            if (month > 12)
            {
                month = 1;
                year++;
                if (year > nudYear.Maximum)
                {
                    year = (int)nudYear.Maximum;
                }
                nudYear.Value = year;
                nudMonth.Value = month;
            }
            if (month < 1)
            {
                month = 12;
                year--;
                if (year < nudYear.Minimum)
                {
                    year = (int)nudYear.Minimum;
                }
                nudYear.Value = year;
                nudMonth.Value = month;
            }

            // Outside these months and years DisplayDateTime is left unchanged.
            if (month >= 1 && month <= 12 && year >= 1980 && year <= 2037)
            {
                try
                {
                    // Throws when the kept day does not exist in the new month, e.g. day 31 in
                    // April.
                    var dt = new DateTime(year, month, DisplayDateTime.Day);
                    this.DisplayDateTime = dt;
                }
                catch (Exception)
                {                    
                    if (month+1 > 12)
                    {
                        year++;
                    }
                    else
                    {
                        // Stepping to the next month's first day and subtracting one day gives the
                        // last valid day, e.g. 2023-02 with day 31 becomes 2023-03-01 minus one
                        // day, which is 2023-02-28.
                        month++;
                    }
                    var dt = new DateTime(year, month, 1);
                    this.DisplayDateTime = dt.AddDays(-1);
                }
               
            }


        }

        private void nudYear_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int year = (int)nudYear.Value;
            int month = (int)nudMonth.Value;


            if (month >= 1 && month <= 12 && year >= 1980 && year <= 2037)
            {
                try
                {
                    // Keeps the current day; 29 in a non-leap February throws and falls to the
                    // catch.
                    var dt = new DateTime(year, month, DisplayDateTime.Day);
                    this.DisplayDateTime = dt;
                }
                catch (Exception)
                {
                    if (month+1>12)
                    {
                        year++;
                        month = 1;
                    }
                    else
                    {
                        month++;
                    }
                    var dt = new DateTime(year, month,1);
                    this.DisplayDateTime = dt.AddDays(-1);
                }
                
            }
        }

        /// <summary>
        /// Reads and writes the dependency property, so bindings and styles see the same value.
        /// </summary>
        public DateTime DisplayDateTime
        {
            get { return (DateTime)GetValue(DisplayDateTimeProperty); }
            set { SetValue(DisplayDateTimeProperty, value); }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calling the event only when it has subscribers avoids a null dereference.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
