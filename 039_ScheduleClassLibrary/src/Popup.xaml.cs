/*
 * Shows a child window where the user picks a start and an end time of day with the pickers STime
 * and ETime, and chooses schedule kinds with six check boxes. The public hour and minute
 * properties read from and write to the pickers, always on one fixed date, so only the time of day
 * counts. The mouse and value-change handlers keep start seconds at 00 and end seconds at 59.
 * BeginShow queues OnBeginShow, which clears the check boxes and shows the window, and
 * OKButton_Click closes it with DialogResult true only when the range passes its checks.
 */
using LangLib_SL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonClassLibrary.CommonWindow;

namespace ScheduleClassLibrary
{
    /// <summary>
    /// Each kind of schedule entry has one int value here, with None as -1; the fields are public
    /// static and not readonly, so any code can reassign them.
    /// </summary>
    public static class ScheduleItemColor
    {
        public static int None = -1;

        public static int Continuous = -9654271;

        public static int Motion = -13400852;

        public static int Sensor = -751615;

        public static int VideoLoss = -2144633;

        public static int IV = -9547565;

        public static int AD = -16722689;
    }

    public sealed partial class Popup : ChildWindow
    {
        /// <summary>
        /// These fields hold the last written or read values; each getter refreshes its field from
        /// the picker, and each setter rebuilds the whole picker time from both the hour and the
        /// minute fields.
        /// </summary>
        private int _StartHour = 0;
        private int _StartMin = 0;
        private int _StartSec = 0;

        private int _EndHour = 23;
        private int _EndMin = 59;
        private int _EndSec = 59;

        private int _SelectedStartHour = 0;
        private int _SelectedStartMin = 0;
        private int _SelectedStartSec = 0;

        private int _SelectedEndHour = 23;
        private int _SelectedEndMin = 59;
        private int _SelectedEndSec = 59;

        private bool _IsDrag = false;

        public int StartHour
        {
            // Reads STime.Value.Value, so this throws when the picker holds no time.
            get { _StartHour = this.STime.Value.Value.Hour; return _StartHour; }
            set
            {
                _StartHour = value;
                // Hour 24 cannot go into a DateTime, whose hour range is 0 to 23, so it is shown
                // as the last second of hour 23, e.g. StartHour 24 with _StartMin 30 gives
                // 23:30:59.
                if (_StartHour == 24)
                {
                    this.STime.Value = new DateTime(2000, 8, 23, 23, _StartMin, 59);
                }
                else
                {
                    this.STime.Value = new DateTime(2000, 8, 23, _StartHour, _StartMin, 0);
                }
            }
        }

        public int StartMin
        {
            get { _StartMin = this.STime.Value.Value.Minute; return _StartMin; }
            set
            {
                // Uses the stored _StartHour rather than the picker, so after setting both
                // StartHour and StartMin the picker holds both values in either order.
                _StartMin = value;
                if (_StartHour == 24)
                {
                    this.STime.Value = new DateTime(2000, 8, 23, 23, _StartMin, 59);
                }
                else
                {
                    this.STime.Value = new DateTime(2000, 8, 23, _StartHour, _StartMin, 0);
                }
            }
        }

        public int StartSec
        {
            get { _StartSec = this.STime.Value.Value.Second; return _StartSec; }
            set
            {
                _StartSec = 0;
                if (_StartHour == 24)
                {
                    this.STime.Value = new DateTime(2000, 8, 23, 23, _StartMin, 59);
                }
                else
                {
                    this.STime.Value = new DateTime(2000, 8, 23, _StartHour, _StartMin, 0);
                }
            }
        }

        public int EndHour
        {
            get { _EndHour = this.ETime.Value.Value.Hour; return _EndHour; }
            set
            {
                // End times always carry second 59, so the end of a range covers its whole last
                // minute, e.g. EndHour 17 with _EndMin 45 gives 17:45:59.
                _EndHour = value;
                if (_EndHour == 24)
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, 23, _EndMin, 59);
                }
                else
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, _EndHour, _EndMin, 59);
                }
            }
        }

        public int EndMin
        {
            get { _EndMin = this.ETime.Value.Value.Minute; return _EndMin; }
            set
            {
                _EndMin = value;
                // With _EndHour at 24 the new minute is stored but the picker is set to 23:59:59
                // whatever the minute is.
                if (_EndHour == 24)
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, 23, 59, 59);
                }
                else
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, _EndHour, _EndMin, 59);
                }
            }
        }

        public int EndSec
        {
            get { return 59; }
            set
            {
                _EndSec = 59;
                if (_EndHour == 24)
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, 23, 59, 59);
                }
                else
                {
                    this.ETime.Value = new DateTime(2000, 8, 23, _EndHour, _EndMin, 59);
                }
            }
        }

        public int StartDay { get; set; }

        public int EndDay { get; set; }

        /// <summary>
        /// These Selected values are only stored and returned here; nothing in this class ties them
        /// to the pickers.
        /// </summary>
        public int SelectedStartHour
        {
            get { return _SelectedStartHour; }
            set { _SelectedStartHour = value; }
        }

        public int SelectedStartMin
        {
            get { return _SelectedStartMin; }
            set { _SelectedStartMin = value; }
        }

        public int SelectedStartSec
        {
            get { return _SelectedStartSec; }
            set { _SelectedStartSec = 0; }
        }

        public int SelectedEndHour
        {
            get { return _SelectedEndHour; }
            set { _SelectedEndHour = value; }
        }

        public int SelectedEndMin
        {
            get { return _SelectedEndMin; }
            set { _SelectedEndMin = value; }
        }

        public int SelectedEndSec
        {
            get { return _SelectedEndSec; }
            set { _SelectedEndSec = 59; }
        }

        /// <summary>
        /// While IsDrag is true both pickers are disabled, so the user cannot type a time at the
        /// same moment.
        /// </summary>
        public bool IsDrag
        {
            get { return _IsDrag; }
            set
            {
                _IsDrag = value;
                this.STime.IsEnabled = !_IsDrag;
                this.ETime.IsEnabled = !_IsDrag;
            }
        }

        /// <summary>
        /// Both pickers share one set of handlers, and each handler tells them apart by comparing
        /// sender with STime and ETime.
        /// </summary>
        public Popup()
        {
            InitializeComponent();

            // Must be set before BeginShow is called, since BeginShow invokes whatever this field
            // holds.
            _BeginShow = OnBeginShow;

            this.STime.MouseEnter += new MouseEventHandler(Time_MouseEnter);
            this.ETime.MouseEnter += new MouseEventHandler(Time_MouseEnter);

            this.STime.MouseLeave += new MouseEventHandler(Time_MouseLeave);
            this.ETime.MouseLeave += new MouseEventHandler(Time_MouseLeave);

            this.STime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(Time_ValueChanged);
            this.ETime.ValueChanged += new RoutedPropertyChangedEventHandler<DateTime?>(Time_ValueChanged);
        }

        /// <summary>
        /// Focuses the picker under the mouse so it takes keyboard input without a click first.
        /// </summary>
        private void Time_MouseEnter(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;
            control.Focus();
        }

        /// <summary>
        /// Rounds the seconds on leaving a picker, e.g. 10:15:37 becomes 10:15:00 in STime and
        /// 10:15:59 in ETime.
        /// </summary>
        private void Time_MouseLeave(object sender, MouseEventArgs e)
        {
            Control control = (Control)sender;

            if (control == this.STime && this.STime.Value != null)
            {
                this.STime.Value = this.STime.Value.Value.AddSeconds(this.STime.Value.Value.Second * (-1));
            }
            if (control == this.ETime && this.ETime.Value != null)
            {
                this.ETime.Value = this.ETime.Value.Value.AddSeconds(59 - this.ETime.Value.Value.Second);
            }
        }

        /// <summary>
        /// Undoes any change to the seconds so the user cannot move them away from 00 on the start
        /// or 59 on the end.
        /// </summary>
        private void Time_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            Control control = (Control)sender;

            // Skips the first assignment, when there is no old value, and any moment when either
            // picker is empty, since Value.Value would throw.
            if (this.STime.Value != null && this.ETime.Value != null && e.OldValue != null)
            {
                if (control == this.STime)
                {
                    // A change that keeps the same second, such as a new hour or minute, passes
                    // through untouched.
                    if (e.OldValue.Value.Second != e.NewValue.Value.Second)
                    {
                        // When the minute moved too, the seconds rolled over, e.g. 10:15:00 down
                        // to 10:14:59, and adding one second gives 10:15:00 again; within the same
                        // minute, e.g. 10:15:00 up to 10:15:01, the seconds are taken away.
                        if (e.OldValue.Value.Minute != e.NewValue.Value.Minute)
                        {
                            STime.Value = e.NewValue.Value.AddSeconds(1);
                        }
                        else
                        {
                            STime.Value = e.NewValue.Value.AddSeconds(e.NewValue.Value.Second * (-1));
                        }
                    }
                }
                else if (control == this.ETime)
                {
                    if (e.OldValue.Value.Second != e.NewValue.Value.Second)
                    {
                        // Same idea for the end, e.g. 10:15:59 up to 10:16:00 loses one second
                        // back to 10:15:59, and 10:15:59 down to 10:15:58 gains 59 minus 58 back
                        // to 10:15:59.
                        if (e.OldValue.Value.Minute != e.NewValue.Value.Minute)
                        {
                            ETime.Value = e.NewValue.Value.AddSeconds(-1);
                        }
                        else
                        {
                            ETime.Value = this.ETime.Value.Value.AddSeconds(59 - e.NewValue.Value.Second);
                        }
                    }
                }
            }
        }

        public delegate void BeginShowHandler();
        /// <summary>
        /// Public field, so outside code can swap the action that BeginShow queues.
        /// </summary>
        public BeginShowHandler _BeginShow;

        public void BeginShow()
        {
            // Dispatcher.BeginInvoke queues the call on the UI thread and returns at once, so the
            // window opens later and not inside this call.
            this.Dispatcher.BeginInvoke(_BeginShow);
        }

        private void OnBeginShow()
        {
            // Clears all six kinds before each showing, so ticks from an earlier use do not carry
            // over.
            this.cbContinuous.IsChecked = false;
            this.cbMotion.IsChecked = false;
            this.cbSensor.IsChecked = false;
            this.cbVideoloss.IsChecked = false;
            this.cbIV.IsChecked = false;
            this.cbAD.IsChecked = false;

            // ChildWindow.Show does not block; the caller learns the outcome through DialogResult
            // once the window closes.
            this.Show();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.STime.Value && null != this.ETime.Value)
            {
                DateTime startDt = this.STime.Value.Value;
                DateTime endDt = this.ETime.Value.Value;

                // 동일하거나 15:00:00 미만
                TimeSpan dt = endDt - startDt;
                // The cast drops the fraction, so 10:00:00 to 10:14:59 is 14.98 minutes, becomes
                // 14 and passes, while 10:00:00 to 10:13:59 becomes 13 and is refused; equal times
                // give 0 and land here as well.
                if ((int)dt.TotalMinutes < 14 && dt.TotalMinutes >= 0)
                {
                    CommonClassLibrary.CommonWindow.CommonWindow warningWindow = new CommonClassLibrary.CommonWindow.CommonWindow();
                    warningWindow.WindowTitle = "BribeNex ware";
                    warningWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("The length of time line  should be 15 minutes or longer.");
                    warningWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK;
                    warningWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.Information;
                    // When the warning is closed focus goes back to the start picker; the return
                    // below leaves this window open with no DialogResult.
                    warningWindow.Closed += delegate(object sender2, EventArgs e2) {
                        this.STime.Focus();
                    };
                    warningWindow.Show();

                    return;
                }
                else if (dt.TotalMinutes < 0)
                {
                    CommonClassLibrary.CommonWindow.CommonWindow warningWindow = new CommonClassLibrary.CommonWindow.CommonWindow();
                    warningWindow.WindowTitle = "BribeNex ware";
                    warningWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("The start time is equal to or greater than the end time.");
                    warningWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK;
                    warningWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.Information;
                    warningWindow.Closed += delegate(object sender2, EventArgs e2) {
                        this.STime.Focus();
                    };
                    warningWindow.Show();

                    return;
                }
            }
            else
            {
                // Reached when either picker is empty.
                CommonClassLibrary.CommonWindow.CommonWindow warningWindow = new CommonClassLibrary.CommonWindow.CommonWindow();
                warningWindow.WindowTitle = "BribeNex ware";
                warningWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Invalid setting value");
                warningWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK;
                warningWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.Information;
                warningWindow.Closed += delegate(object sender2, EventArgs e2) {
                    this.STime.Focus();
                };
                warningWindow.Show();

                return;
            }

            // Setting DialogResult on a ChildWindow closes it, so this runs only after every check
            // has passed.
            this.DialogResult = true;
        }
    }
}
