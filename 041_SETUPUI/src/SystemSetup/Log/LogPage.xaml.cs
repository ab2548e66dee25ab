/*
 * Runs the log page. It reads the date/time and type filters from child controls, checks them, and
 * asks the log system to run a filtered search. The Search button stays disabled while a search
 * runs and is re-enabled when the main system reports LogSearch_OK. That report is only received
 * between OpenPage and ClosePage, which add and remove the UI event handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using LangLib_SL;
using SETUP_UI.Common;
using SETUP_UI.Common.Main;
using SETUP_UI.SystemSetup.Log;
using CommonClassLibrary.CommonWindow;
using CommonClassLibrary.CommonUserControl;

namespace SETUP_UI.SystemSetup.Log
{
    public partial class LogPage : Page, ISubPage
    {
#region Private Variable
        private LogSystem Ls = LogSystem.Instance();
        private MainSystem mainSystem = MainSystem.Instance();
#endregion

#region Constructor
        public LogPage()
        {
            InitializeComponent();

            btn_Search.Click += new RoutedEventHandler(btn_Search_Click);

            SetLanguage();
        }

        public void SetLanguage()
        {
            tb_Setting.Text = MultilingualOperation.GetTransText("Setting");
            uc_LogSetting.SetLanguage();
            tb_LogView.Text = MultilingualOperation.GetTransText("Log View");
            tb_DateTimeFilter.Text = MultilingualOperation.GetTransText("Date/Time Filter");
            tb_TypeFilter.Text = MultilingualOperation.GetTransText("Type Filter");
            uc_DatetimeFilter.SetLanguage();
            uc_TypeFilter.SetLanguage();
            btn_Search.Content = MultilingualOperation.GetTransText("Search(동사)");
            uc_logView.SetLanguage();
        }
#endregion

        /// <summary>
        /// Only LogSearch_OK is acted on. Any other response leaves the button as it is.
        /// </summary>
        void mainSystem_UIEvent(object sender, Common.UIEventArgs e)
        {
            UI_RESPONSE response = e.Description;
            switch (response)
            {
                case UI_RESPONSE.LogSearch_OK:
                    btn_Search.IsEnabled = true;
                    break;
            }
        }

        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            DateTime startdate = uc_DatetimeFilter.GetStartdate();
            DateTime starttime = uc_DatetimeFilter.GetStarttime();
            DateTime enddate = uc_DatetimeFilter.GetEnddate();
            DateTime endtime = uc_DatetimeFilter.GetEndtime();
            int type = (int)uc_TypeFilter.GetTypeFiler();
            // A type value of zero means no type is selected, so the search is refused before the
            // dates are checked.
            if (type == 0)
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.INFORMATION, "Select more than one type filter.");
                return;
            }
            // The date and the time are checked separately. A later start date is rejected, and on
            // the same date the start time must be strictly earlier: 10:00 to 10:00 is refused,
            // while 10:00 to 10:01 passes.
            if (startdate > enddate || (startdate == enddate && starttime >= endtime))
            {
                WindowManager.ShowWindow(ButtonType.OK, WindowType.INFORMATION, "The start time is equal to or greater than the end time.");
                return;
            }
            // The button is disabled before the request so it cannot start a second search. It is
            // enabled again through mainSystem_UIEvent.
            btn_Search.IsEnabled = false;
            Ls.LogFilterData(startdate, starttime, enddate, endtime, type);
        }

        #region ISubPage Members

        public void OpenPage()
        {
            // Each OpenPage adds one subscription. ClosePage removes it with a new delegate for
            // the same method, which matches because delegates compare by target and method.
            mainSystem.UIEvent += new MainSystem.UIEventSink(mainSystem_UIEvent);
            uc_LogSetting.SetFilterData();
            // The button is enabled on every open, even if a response to an earlier search has not
            // arrived.
            btn_Search.IsEnabled = true;
        }

        public void ClosePage()
        {
            mainSystem.UIEvent -= new MainSystem.UIEventSink(mainSystem_UIEvent);
        }

        #endregion
    }
}
