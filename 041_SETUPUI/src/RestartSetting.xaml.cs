/*
 * A child window for viewing and changing the system restart schedule: whether restarting is used,
 * the day interval and the time of day. After construction wires the control events and sets
 * translated captions, the Loaded event reads the current restart settings from the SettingSystem
 * singleton into dependency properties. The stored time is shifted by the timezone bias from the
 * MainSystem singleton when shown and shifted back when applied. Apply checks the time entry,
 * builds a settings struct and hands it back to SettingSystem. Close only ends the dialog and does
 * not save anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SETUP_UI.Common.Main;
using SETUP_UI.SystemSetup.Setting;

namespace SETUP_UI
{
    public partial class RestartSetting : ChildWindow
    {
        public static readonly DependencyProperty IsUseProperty = DependencyProperty.Register("IsUse", typeof(bool), typeof(RestartSetting), null);
        public static readonly DependencyProperty DaySliderValueProperty = DependencyProperty.Register("DaySliderValue", typeof(double), typeof(RestartSetting), null);
        public static readonly DependencyProperty DaysValueProperty = DependencyProperty.Register("DaysValue", typeof(string), typeof(RestartSetting), null);
        public static readonly DependencyProperty TimeSettingProperty = DependencyProperty.Register("TimeSetting", typeof(DateTime), typeof(RestartSetting), null);

        /// <summary>
        /// Both fields hold the shared singleton instances, so settings read and written here are
        /// the same ones other screens use.
        /// </summary>
        private SettingSystem setting = SettingSystem.Instance();
        private MainSystem main = MainSystem.Instance();

        public RestartSetting()
        {
            InitializeComponent();

            daySlider.ValueChanged += new RoutedPropertyChangedEventHandler<double>(daySlider_ValueChanged);
            cb_use.Checked += new RoutedEventHandler(cb_use_Checked);
            cb_use.Unchecked += new RoutedEventHandler(cb_use_Unchecked);
            btn_Apply.Click += new RoutedEventHandler(btn_Apply_Click);
            btn_Close.Click += new RoutedEventHandler(btn_Close_Click);
            this.Loaded += new RoutedEventHandler(RestartSetting_Loaded);
            SetLanguage();
        }

        #region Property
        public bool IsUse
        {
            get
            {
                return (bool)GetValue(IsUseProperty);
            }
            set
            {
                SetValue(IsUseProperty, value);
            }
        }

        public double DaySliderValue
        {
            get
            {
                return (double)GetValue(DaySliderValueProperty);
            }
            set
            {
                SetValue(DaySliderValueProperty, value);
            }
        }

        public string DaysValue
        {
            get
            {
                return (string)GetValue(DaysValueProperty);
            }
            set
            {
                SetValue(DaysValueProperty, value);
            }
        }

        public DateTime TimeSetting
        {
            get
            {
                return (DateTime)GetValue(TimeSettingProperty);
            }
            set
            {
                SetValue(TimeSettingProperty, value);
            }
        }
        #endregion

        private void SetDataValue()
        {
            Common.Structs.SystemSetting reStart_info = setting.GetReStartSetting();

            // Only the value 1 counts as enabled; any other stored byte leaves the box unchecked.
            if (reStart_info.use_restarting == 1)
            {
                IsUse = true;
            }
            else
            {
                IsUse = false;
            }

            DaySliderValue = reStart_info.restart_duration_day;
            // The bias is subtracted for display and added back in btn_Apply_Click, so the two
            // conversions cancel out: with a bias of 60, a stored 12:00 is shown as 11:00 and
            // saved again as 12:00.
            TimeSetting = reStart_info.restart_duration_time.AddMinutes(main._timezone_info.bias * -1);
        }

        public void SetLanguage()
        {
            this.Title = LangLib_SL.MultilingualOperation.GetTransText("System restart setting");
            cb_use.Content = LangLib_SL.MultilingualOperation.GetTransText("Use");
            tb_Days.Text = LangLib_SL.MultilingualOperation.GetTransText("Days");
            tb_TimeSetting.Text = LangLib_SL.MultilingualOperation.GetTransText("Time Setting");
            btn_Apply.Content = LangLib_SL.MultilingualOperation.GetTransText("Apply");
            btn_Close.Content = LangLib_SL.MultilingualOperation.GetTransText("Close");
        }

        #region Event

        /// <summary>
        /// Values are loaded here rather than in the constructor, so they are read again each time
        /// the window is loaded.
        /// </summary>
        private void RestartSetting_Loaded(object sender, RoutedEventArgs e)
        {
            SetDataValue();
        }

        private void daySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the fraction, so dragging to 3.7 snaps the slider to 3; the
            // handler runs again for the new value, but assigning 3 a second time does not change
            // it, so the loop stops.
            int getValue = (int)daySlider.Value;
            daySlider.Value = (double)getValue;
        }

        private void cb_use_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void cb_use_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btn_Apply_Click(object sender, RoutedEventArgs e)
        {
            // An empty time entry is rejected before anything is read or written, and focus goes
            // back to the time field once the message is closed.
            if (tub_Time.Value == null)
            {
                CommonClassLibrary.CommonWindow.CommonWindow messageWindow = new CommonClassLibrary.CommonWindow.CommonWindow();
                messageWindow.WindowTitle = "BribeNex ware";
                messageWindow.WindowContents = LangLib_SL.MultilingualOperation.GetTransText("Invalid setting value");
                messageWindow.WindowButtonType = CommonClassLibrary.CommonWindow.ButtonType.OK;
                messageWindow.WindowType = CommonClassLibrary.CommonWindow.WindowType.Information;
                messageWindow.Closed +=
                    (sender2, e2) =>
                    {
                        tub_Time.Focus();
                    };
                messageWindow.Show();
                return;
            }

            // The full system settings are fetched and only the three restart fields are replaced,
            // so the other values pass through to SetRestartSetting as they were.
            Common.Structs.SystemSetting reStart = setting.GetSystemSettingData();
            reStart.use_restarting = (IsUse == true) ? (byte)1 : (byte)0;
            // The cast to byte drops any fraction left on the slider value.
            reStart.restart_duration_day = (byte)DaySliderValue;
            reStart.restart_duration_time = tub_Time.Value.Value.AddMinutes(main._timezone_info.bias);

            setting.SetRestartSetting(reStart);
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the child window; changes that were not applied are
            // discarded.
            this.DialogResult = true;
        }
        #endregion
    }
}
