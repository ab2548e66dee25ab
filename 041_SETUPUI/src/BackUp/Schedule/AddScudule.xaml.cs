/*
 * Dialog that collects a name and description for a new backup schedule and rejects a single
 * quotation mark in either field. It hands a BackupSchedule with fixed timing values to
 * ScheduleSystem.CreateBackupSchedule. The Add button and the Enter key both reach OKButton_Click,
 * which runs the quote checks and then DoAddBackupSchedule. Only a completed create sets
 * DialogResult true and closes the window, after which the caller can read ItemName and
 * Description.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using DataMan;
using SETUP_UI.Common;
using LangLib_SL;
using CommonClassLibrary;


namespace SETUP_UI.BackUp.Schedule
{
    public partial class AddScudule : ChildWindow
    {
        /// <summary>
        /// Filled only inside DoAddBackupSchedule, ItemName even when the name is then refused as
        /// empty, so after a Cancel with no earlier attempt both are still null.
        /// </summary>
        public string ItemName;
        public string Description;

        private ScheduleSystem scheduleSystem = ScheduleSystem.Instance();

        public AddScudule()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named controls it writes to exist only
            // once the XAML is loaded.
            SetLanguage();
            
            this.KeyDown += new KeyEventHandler(HookKeyDown);
        }

        /// <summary>
        /// Each caption is fetched from GetTransText using its English text as the key.
        /// </summary>
        public void SetLanguage()
        {
            this.Title = LangLib_SL.MultilingualOperation.GetTransText("Add Schedule Backup");
            tb_Name.Text = LangLib_SL.MultilingualOperation.GetTransText("Name");
            tb_Description.Text = LangLib_SL.MultilingualOperation.GetTransText("Description");
            OKButton.Content = LangLib_SL.MultilingualOperation.GetTransText("Add");
            CancelButton.Content = LangLib_SL.MultilingualOperation.GetTransText("Close");
        }

        /// <summary>
        /// Enter commits the focused box's binding first, because a binding normally updates only
        /// on lost focus, then submits. This path goes through OKButton_Click so the quote checks
        /// on both fields apply here too.
        /// </summary>
        private void HookKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (e.OriginalSource is TextBox)
                {
                    TextBox text = e.OriginalSource as TextBox;
                    var exp = text.GetBindingExpression(TextBox.TextProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                    }
                }
                else if (e.OriginalSource is PasswordBox)
                {
                    PasswordBox pwBox = e.OriginalSource as PasswordBox;
                    var exp = pwBox.GetBindingExpression(PasswordBox.PasswordProperty);
                    if (exp != null)
                    {
                        exp.UpdateSource();
                    }
                }

                // The event args are passed as null, which is harmless because OKButton_Click does
                // not read them.
                OKButton_Click(sender, null);
            }
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (txt_Name.Text.Contains("'"))
            {
                // The error window's callback refocuses the name box and selects its text so it
                // can be edited. The return stops the add while the message is shown.
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                    delegate(object sender2, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e2)
                    {
                        this.txt_Name.Focus();
                        this.txt_Name.SelectAll();
                    },
                    MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            if (txt_Description.Text.Contains("'"))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowErrWindow(
                    delegate(object sender2, CommonClassLibrary.CommonWindow.SelectedChildWindowExResultEventArg e2)
                    {
                        this.txt_Description.Focus();
                        this.txt_Description.SelectAll();
                    },
                    MultilingualOperation.GetTransText("Can not use the single quotation mark(')."));
                return;
            }

            // Reached only when neither field contains a quote.
            DoAddBackupSchedule();
        }

        private void DoAddBackupSchedule()
        {
            ItemName = txt_Name.Text;
            // Only an exactly empty name is refused; a name made of spaces passes.
            if (ItemName == "")
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.OK,
                            CommonClassLibrary.CommonWindow.WindowType.Error,
                            "You must enter a name.");
                return;
            }

            if (ItemName.Contains("'"))
            {
                CommonClassLibrary.CommonWindow.WindowManager.ShowWindow(CommonClassLibrary.CommonWindow.ButtonType.OK,
                            CommonClassLibrary.CommonWindow.WindowType.Error,
                            "Can not use the single quotation mark(').");
                return;
            }

            Description = txt_Description.Text;

            // Only name and description come from the user; every other field gets a fixed value,
            // with empty strings for the path and nas fields.
            BackupSchedule setting = new BackupSchedule();
            setting.cycle_type = 1;
            setting.description = Description;
            setting.drive_path = "";
            setting.name = ItemName;
            setting.nas_id = "";
            setting.nas_pwd = "";
            setting.path = "";

            // The range times and the start time are fixed constants, not read from the dialog.
            setting.range_end_time = new DateTime(2000, 1, 1, 0, 0, 0, 0);
            setting.range_start_time = new DateTime(2000, 1, 1, 0, 0, 0, 0);
            setting.start_time = new DateTime(1970, 1, 1, 0, 0, 0, 0);


            setting.server_type = 1;
            setting.start_dayweek = 1;
            setting.range_end_dayweek = 0; //사용안함.
            setting.range_start_dayweek = 0; //사용안함.

            scheduleSystem.CreateBackupSchedule(setting);

            // DialogResult is set only after the create call returns, so an exception there leaves
            // the dialog open.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
